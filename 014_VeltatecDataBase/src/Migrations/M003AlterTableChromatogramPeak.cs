/*
 * Adds 18 double columns to chromatogram and one to peak, each with default 0; Down drops the same
 * columns by name. Up and Down must stay in step: a column added in one list without its match in
 * the other would be left behind on rollback, or would fail to drop. Migration number 3 places
 * this after the errormessage table from number 2.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(3)]
    public class M003AlterTableChromatogramPeak : Migration
    {
        public override void Up()
        {
            // Each added column is a double with default 0, so a later insert that leaves it out
            // stores 0.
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
            Alter.Table("chromatogram").AddColumn("uwobben").AsDouble().WithDefaultValue(0);
            // This is the only change to peak; every other column here goes on chromatogram.
            Alter.Table("peak").AddColumn("uconcentration").AsDouble().WithDefaultValue(0);
        }
        /// <summary>
        /// Removes the 19 columns that Up adds, one line each: 18 on chromatogram, then
        /// uconcentration on peak.
        /// </summary>
        public override void Down()
        {
            // Column names must match Up exactly, since Delete.Column finds them by name.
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
            Delete.Column("uconcentration").FromTable("peak");
        }
    }
}
