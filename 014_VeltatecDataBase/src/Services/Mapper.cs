using System;
using Newtonsoft.Json;
using NPoco;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// Reads Guid columns that MySQL hands back as text (computed columns such as COALESCE of a
    /// CHAR(36) id).
    /// </summary>
    public class Mapper : DefaultMapper
    {
        public override Func<object, object> GetFromDbConverter(Type destType, Type sourceType)
        {
            var type = Nullable.GetUnderlyingType(destType) ?? destType;
            if (type == typeof(Guid) && sourceType == typeof(string))
                return x => x is string s && Guid.TryParse(s, out var g) ? g : Guid.Empty;
            if (type == typeof(Guid) && sourceType == typeof(byte[]))
                return x => x is byte[] b && Guid.TryParse(System.Text.Encoding.ASCII.GetString(b), out var g) ? g : Guid.Empty;
            return base.GetFromDbConverter(destType, sourceType);
        }
    }

    /// <summary>
    /// Serializes [SerializedColumn] properties with Json.NET, so untyped values come back as
    /// JObject.
    /// </summary>
    public class JsonNetColumnSerializer : IColumnSerializer
    {
        public string Serialize(object value) => JsonConvert.SerializeObject(value);

        public object Deserialize(string value, Type targetType) => string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject(value, targetType);
    }
}
