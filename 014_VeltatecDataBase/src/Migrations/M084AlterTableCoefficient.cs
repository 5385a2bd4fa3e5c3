/*
 * Adds a nullable TEXT column, mixturechromatograms, to coefficient using a custom type string;
 * existing rows hold NULL, and Down drops the column.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(84)]
    public class M084AlterTableCoefficient : Migration
    {
        public override void Up()
        {
            Alter.Table("coefficient").AddColumn("mixturechromatograms").AsCustom("TEXT").Nullable();
        }

        public override void Down()
        {
            Delete.Column("mixturechromatograms").FromTable("coefficient");
        }
    }
}
