// Stand-in for NModbus4's message interfaces and SlaveException (not served), written from 005's
// ModbusExtensions and the Modbus Application Protocol v1.1b3.
using System;

namespace Modbus.Message
{
    public interface IModbusMessage
    {
        byte FunctionCode { get; set; }
        byte SlaveAddress { get; set; }
        byte[] MessageFrame { get; }
        byte[] ProtocolDataUnit { get; }
        ushort TransactionId { get; set; }
        void Initialize(byte[] frame);
    }

    public interface IModbusMessageRtu : IModbusMessage
    {
        /// <summary>Bytes still to read (CRC included) after the first four bytes of an RTU frame.</summary>
        Func<byte[], int> RtuBytesRemaining { get; }
    }
}

namespace Modbus
{
    /// <summary>An exception response (function code | 0x80) from the slave.</summary>
    public class SlaveException : Exception
    {
        public SlaveException(byte functionCode, byte exceptionCode)
            : base($"Modbus slave exception: function {functionCode}, code {exceptionCode}")
        {
        }
    }
}
