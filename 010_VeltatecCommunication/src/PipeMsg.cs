/*
 * Turns a message string and two unsigned integer parameters into a byte array with
 * BinaryFormatter, and rebuilds them from received bytes. The byte-array constructor deserializes
 * through a nested binder that accepts only the PipeMsg type name, then copies the three
 * properties into the new instance.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Veltatec.Communication
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class PipeMsg
    {
        public string Message { get; set; }

        public uint WParam { get; set; }

        public uint LParam { get; set; }

        public PipeMsg()
        {
            this.WParam = 0;
            this.LParam = 0;
        }

        public PipeMsg(byte[] bytes, int count = -1)
        {
            var serializer = new BinaryFormatter();
            serializer.Binder = new PipeMsgBinder();
            using (MemoryStream stream = new MemoryStream())
            {
                // A negative count, the default, writes the whole array; otherwise only the first
                // count bytes are deserialized, so a buffer larger than the message can be passed.
                stream.Write(bytes, 0, count < 0 ? bytes.Length : count);
                stream.Seek(0, SeekOrigin.Begin);
                var msg = (PipeMsg)serializer.Deserialize(stream);

                Message = msg.Message;
                WParam = msg.WParam;
                LParam = msg.LParam;
            }
        }

        public Byte[] ToBytes()
        {
            var serializer = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                return stream.ToArray();
            }
        }

        private sealed class PipeMsgBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(PipeMsg).FullName)
                {
                    return typeof(PipeMsg);
                }

                // Any other type name in the stream ends deserialization with this exception,
                // which the constructor passes on to its caller.
                throw new SerializationException("Unexpected type in pipe message: " + typeName);
            }
        }
    }
}
