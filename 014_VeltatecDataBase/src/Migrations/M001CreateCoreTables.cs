/*
 * Migration 1 creates the base schema and then seeds ten Modbus option rows. The tables are option
 * and bridge for keys and values, user, chromatogram with peak, the per-date tables
 * middlechromatogram and middlepeak, calibration with coefficient, and calibrationmixture with
 * calibrationconcentration. FluentMigrator records the builder calls in Up and applies them in the
 * order written when the runner executes the migration. Tables refer to each other only through
 * plain Guid columns and indexes, with no foreign keys declared. Down drops the same eleven tables
 * in exactly the reverse order, which also removes the seeded rows.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// The tables that the later migrations alter but none creates, as they stood before
    /// migration 2, and the option rows that a later migration changes but none inserts.
    /// </summary>
    [Migration(1)]
    public class M001CreateCoreTables : Migration
    {
        /// <summary>
        /// The eighteen gas property columns shared by chromatogram and middlechromatogram. Each
        /// name becomes a double column defaulting to 0, added in this order in both tables.
        /// Editing the array changes both tables, but only in databases that have not yet run
        /// migration 1.
        /// </summary>
        private static readonly string[] GasProperties =
        {
            "zmix", "m", "hmolv", "hmoln", "hmassv", "hmassn", "hvolv0", "hvoln0", "hvolv", "hvoln",
            "ro0", "ro", "d0", "d", "wobbev0", "wobben0", "wobbev", "wobben"
        };

        public override void Up()
        {
            // Option rows are name/value pairs, and value may be NULL while name may not.
            Create.Table("option")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("name").AsString().NotNullable()
                .WithColumn("value").AsString().Nullable();

            // Same shape as option, but value is declared verbatim as TEXT through AsCustom
            // instead of letting the processor choose a string type with its default length.
            Create.Table("bridge")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("name").AsString().NotNullable()
                .WithColumn("value").AsCustom("TEXT").Nullable();

            // username gets a unique index, so inserting a second user with the same name fails.
            // roles and passwordhash default to the empty string, as the User model's properties
            // do.
            Create.Table("user")
                .WithColumn("userid").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("username").AsString().NotNullable().Unique()
                .WithColumn("roles").AsString().NotNullable().WithDefaultValue("")
                .WithColumn("passwordhash").AsString().NotNullable().WithDefaultValue("");

            // The builder is kept in a variable so the loop below can append the gas property
            // columns after calibrationid. calibrationid is NOT NULL, so a row inserted without it
            // gets the Guid.Empty default rather than NULL.
            var chromatogram = Create.Table("chromatogram")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("assaydate").AsDateTime().NotNullable()
                .WithColumn("assaytype").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("calibrationid").AsGuid().NotNullable().WithDefaultValue(System.Guid.Empty);
            foreach (var name in GasProperties)
                chromatogram.WithColumn(name).AsDouble().WithDefaultValue(0);
            // Continues the same builder, so these three columns come after the eighteen gas
            // properties.
            chromatogram.WithColumn("ismethanebydifference").AsBoolean().WithDefaultValue(false)
                .WithColumn("burnouttemperature").AsInt32().WithDefaultValue(0)
                .WithColumn("measuretemperature").AsInt32().WithDefaultValue(0);
            // A descending index on assaydate, so scans that order chromatograms from newest to
            // oldest assay date can use it.
            Create.Index("IDX_ASSAYDATE").OnTable("chromatogram").OnColumn("assaydate").Descending();

            // Column order matters: the chromatogram service inserts group sums with INSERT ... SELECT.
            Create.Table("peak")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("chromatogramid").AsGuid().NotNullable().Indexed("IDX_PEAKCHROMATOGRAMID")
                .WithColumn("index").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("area").AsDouble().WithDefaultValue(0)
                .WithColumn("height").AsDouble().WithDefaultValue(0)
                .WithColumn("concentration").AsDouble().WithDefaultValue(0);

            // id here is a plain Int64 with no primary key or identity. Row uniqueness comes from
            // the constraint on date below, which allows at most one row per date.
            var middleChromatogram = Create.Table("middlechromatogram")
                .WithColumn("id").AsInt64().NotNullable()
                .WithColumn("date").AsDate().NotNullable();
            foreach (var name in GasProperties)
                middleChromatogram.WithColumn(name).AsDouble().WithDefaultValue(0);
            middleChromatogram.WithColumn("count").AsInt32().NotNullable().WithDefaultValue(0);
            // At most one averaged row per calendar date; a second insert for the same date fails.
            Create.UniqueConstraint("UC_MIDDLECHROMATOGRAM").OnTable("middlechromatogram").Column("date");

            Create.Table("middlepeak")
                .WithColumn("id").AsInt64().NotNullable()
                .WithColumn("date").AsDate().NotNullable()
                .WithColumn("index").AsInt32().NotNullable()
                .WithColumn("area").AsDouble().WithDefaultValue(0)
                .WithColumn("height").AsDouble().WithDefaultValue(0)
                .WithColumn("concentration").AsDouble().WithDefaultValue(0)
                .WithColumn("count").AsInt32().NotNullable().WithDefaultValue(0);
            // One row per pair of date and peak index. The same index may repeat on different
            // dates, and different indexes may share a date.
            Create.UniqueConstraint("UC_MIDDLEPEAK").OnTable("middlepeak").Columns("date", "index");

            // The three chromatogramid columns are nullable, so a calibration row may hold fewer
            // than three chromatogram references.
            Create.Table("calibration")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("created").AsDateTime().NotNullable()
                .WithColumn("isok").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("chromatogramid1").AsGuid().Nullable()
                .WithColumn("chromatogramid2").AsGuid().Nullable()
                .WithColumn("chromatogramid3").AsGuid().Nullable();

            // calibrationid is indexed so that a calibration's coefficients can be looked up
            // without a full table scan.
            Create.Table("coefficient")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("calibrationid").AsGuid().NotNullable().Indexed("IDX_COEFFICIENTCALIBRATIONID")
                .WithColumn("index").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("averagecoefficient").AsDouble().WithDefaultValue(0)
                .WithColumn("delta").AsDouble().WithDefaultValue(0)
                .WithColumn("calibrationcheck").AsDouble().WithDefaultValue(0)
                .WithColumn("isok").AsBoolean().NotNullable().WithDefaultValue(false);

            Create.Table("calibrationmixture")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("name").AsString().NotNullable()
                .WithColumn("created").AsDateTime().NotNullable()
                .WithColumn("expirydate").AsDateTime().NotNullable()
                .WithColumn("isactive").AsBoolean().NotNullable().WithDefaultValue(false);

            // calibrationmixtureid links each concentration to its mixture; unlike the link
            // columns of peak and coefficient, it has no index.
            Create.Table("calibrationconcentration")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("calibrationmixtureid").AsGuid().NotNullable()
                .WithColumn("index").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("concentration").AsDouble().NotNullable().WithDefaultValue(0);

            // The Modbus options as migration 63 finds them: the TCP server's and one RTU line, with the
            // defaults of the code (TCP server off, slave 1, port 502, the serial port's COM1 at 9600 8N1).
            foreach (var option in new[] { ("ServerTcp", "False"), ("ServerTcpId", "1"), ("TcpPort", "502"), ("ServerRtu", "True"), ("ServerRtuId", "1"),
                         ("RtuComPort", "COM1"), ("RtuComBaudRate", "9600"), ("RtuComDataBits", "8"), ("RtuComParity", "None"), ("RtuComStopBits", "One") })
                Insert.IntoTable("option").Row(new { id = System.Guid.NewGuid(), name = "Modbus" + option.Item1, value = option.Item2 });
        }

        /// <summary>
        /// Drops tables in the exact reverse of the creation order in Up. Indexes, unique
        /// constraints and the seeded option rows go with their tables.
        /// </summary>
        public override void Down()
        {
            foreach (var table in new[] { "calibrationconcentration", "calibrationmixture", "coefficient", "calibration",
                         "middlepeak", "middlechromatogram", "peak", "chromatogram", "user", "bridge", "option" })
                Delete.Table(table);
        }
    }
}
