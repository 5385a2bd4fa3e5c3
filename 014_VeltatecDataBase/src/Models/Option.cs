/*
 * Option and MBridge have the same three properties and constructors but map to the option and
 * bridge tables. Both implement IKeyValue, so code can handle them alike. Keys are Guids set by
 * the caller, and migration 1 gives bridge values a TEXT column.
 */
using System;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("option")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Option : IKeyValue
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }

        public Option() { }

        public Option(Guid id, string name, string value)
        {
            Id = id;
            Name = name;
            Value = value;
        }
    }

    [TableName("bridge")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class MBridge : IKeyValue
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }

        public MBridge() { }

        public MBridge(Guid id, string name, string value)
        {
            Id = id;
            Name = name;
            Value = value;
        }
    }
}
