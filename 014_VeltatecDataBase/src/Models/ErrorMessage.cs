/*
 * NPoco mappings for the errormessage, intervention, note and user tables, all with Guid keys
 * assigned in code. ErrorMessage and Intervention fill Id with a new Guid and their date with the
 * local DateTime.Now when constructed, so a new instance can be inserted as is. Rows loaded from
 * the database replace these values. Note and User have no such defaults for their keys.
 */
using System;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("errormessage")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class ErrorMessage
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Local time, not UTC.
        /// </summary>
        public DateTime ErrorDate { get; set; } = DateTime.Now;
        public ErrorMessageType ErrorType { get; set; }
        public ushort ErrorCode { get; set; }
    }

    [TableName("intervention")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Intervention
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public DateTime InterventionDate { get; set; } = DateTime.Now;
        public InterventionCode InterventionCode { get; set; }
        public double OldValue { get; set; }
        public double NewValue { get; set; }
        public InterventionValueType InterventionValueType { get; set; }

        /// <summary>
        /// Kept as a serialized column. Because the property is dynamic, the runtime type read back
        /// is whatever NPoco's serializer produces, which need not be the type that was stored.
        /// </summary>
        [SerializedColumn]
        public dynamic OldObjectValue { get; set; }

        [SerializedColumn]
        public dynamic NewObjectValue { get; set; }

        public string UserName { get; set; } = "";
    }

    [TableName("note")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Note
    {
        public Guid Id { get; set; }
        public int Code { get; set; }
        public string Language { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }

    [TableName("user")]
    [PrimaryKey("userid", AutoIncrement = false)]
    public class User
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Roles { get; set; } = "";
        /// <summary>
        /// Both default to the empty string, matching the column defaults migration 1 gives the
        /// user table.
        /// </summary>
        public string PasswordHash { get; set; } = "";
    }
}
