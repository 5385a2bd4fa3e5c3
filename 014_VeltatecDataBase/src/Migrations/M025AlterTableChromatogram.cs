/*
 * Removes thirty-nine columns from the chromatogram table when applied, and adds the same
 * thirty-nine back when rolled back. Up drops two groups of columns. The second group repeats
 * eighteen names from the first with a "u" prefix. Down recreates every dropped column with a type
 * and a default of zero. The values that were in those columns before Up ran are not restored.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// FluentMigrator orders migrations by this number and records it once applied. Up runs when
    /// the database moves to version 25 or later. Down runs when it is rolled back below 25.
    /// </summary>
    [Migration(25)]
    public class M025AlterTableChromatogram : Migration
    {
        /// <summary>
        /// Each Delete.Column call is a separate drop of one named column, so a name missing from
        /// the table stops the migration at that call.
        /// </summary>
        public override void Up()
        {
            // First group of twenty-one columns. Eighteen of them are rebuilt as doubles in Down,
            // and the last three as a boolean and two integers.
            Delete.Column("zmix").FromTable("chromatogram");
            Delete.Column("m").FromTable("chromatogram");
            Delete.Column("hmolv").FromTable("chromatogram");
            Delete.Column("hmoln").FromTable("chromatogram");
            Delete.Column("hmassv").FromTable("chromatogram");
            Delete.Column("hmassn").FromTable("chromatogram");
            Delete.Column("hvolv0").FromTable("chromatogram");
            Delete.Column("hvoln0").FromTable("chromatogram");
            Delete.Column("hvolv").FromTable("chromatogram");
            Delete.Column("hvoln").FromTable("chromatogram");
            Delete.Column("ro0").FromTable("chromatogram");
            Delete.Column("ro").FromTable("chromatogram");
            Delete.Column("d0").FromTable("chromatogram");
            Delete.Column("d").FromTable("chromatogram");
            Delete.Column("wobbev0").FromTable("chromatogram");
            Delete.Column("wobben0").FromTable("chromatogram");
            Delete.Column("wobbev").FromTable("chromatogram");
            Delete.Column("wobben").FromTable("chromatogram");
            Delete.Column("ismethanebydifference").FromTable("chromatogram");
            Delete.Column("burnouttemperature").FromTable("chromatogram");
            Delete.Column("measuretemperature").FromTable("chromatogram");

            // Second group of eighteen columns. Each one is the name of one of the first eighteen
            // in the group above with a "u" prefix, for example "zmix" and "uzmix".
            Delete.Column("uzmix").FromTable("chromatogram");
            Delete.Column("um").FromTable("chromatogram");
            Delete.Column("uhmolv").FromTable("chromatogram");
            Delete.Column("uhmoln").FromTable("chromatogram");
            Delete.Column("uhmassv").FromTable("chromatogram");
            Delete.Column("uhmassn").FromTable("chromatogram");
            Delete.Column("uhvolv0").FromTable("chromatogram");
            Delete.Column("uhvoln0").FromTable("chromatogram");
            Delete.Column("uhvolv").FromTable("chromatogram");
            Delete.Column("uhvoln").FromTable("chromatogram");
            Delete.Column("uro0").FromTable("chromatogram");
            Delete.Column("uro").FromTable("chromatogram");
            Delete.Column("ud0").FromTable("chromatogram");
            Delete.Column("ud").FromTable("chromatogram");
            Delete.Column("uwobbev0").FromTable("chromatogram");
            Delete.Column("uwobben0").FromTable("chromatogram");
            Delete.Column("uwobbev").FromTable("chromatogram");
            Delete.Column("uwobben").FromTable("chromatogram");
        }

        /// <summary>
        /// Rollback recreates the columns but not their data. Every existing row gets the column's
        /// default of zero or false, whatever it held before Up dropped the column.
        /// </summary>
        public override void Down()
        {
            // The defaults fill existing rows when each column is added. Without one, adding a
            // non-nullable column to a table that already has rows could be refused by the
            // database.
            Alter.Table("chromatogram").AddColumn("zmix").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("m").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hmolv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hmoln").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hmassv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hmassn").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hvolv0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hvoln0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hvolv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("hvoln").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("ro0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("ro").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("d0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("d").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("wobbev0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("wobben0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("wobbev").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("wobben").AsDouble().WithDefaultValue(0);

            // These three are the only non-double columns. The boolean takes the numeric default
            // 0, and both temperatures come back as 32-bit integers.
            Alter.Table("chromatogram").AddColumn("ismethanebydifference").AsBoolean().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("burnouttemperature").AsInt32().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("measuretemperature").AsInt32().WithDefaultValue(0);

            // The "u" columns come back as doubles with default zero, matching the doubles in the
            // first group.
            Alter.Table("chromatogram").AddColumn("uzmix").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("um").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhmolv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhmoln").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhmassv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhmassn").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhvolv0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhvoln0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhvolv").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uhvoln").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uro0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uro").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("ud0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("ud").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uwobbev0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uwobben0").AsDouble().WithDefaultValue(0);
            Alter.Table("chromatogram").AddColumn("uwobbev").AsDouble().WithDefaultValue(0);
            // This list must stay in step with Up. A name dropped there but missing here would be
            // absent after a rollback. A name added here that Up never dropped would collide with
            // a column that already exists.
            Alter.Table("chromatogram").AddColumn("uwobben").AsDouble().WithDefaultValue(0);
        }
    }
}
