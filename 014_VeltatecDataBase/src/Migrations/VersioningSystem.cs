/*
 * Defines FluentMigrator schema migrations 70 through 77, each a class whose Up applies a change
 * and whose Down reverses it. The runner orders them by the number in each Migration attribute,
 * not by their order in the file. Later migrations rely on earlier ones: 75 retypes the
 * intervention columns that 70 added, and 74 and 71 reshape peak data. Added non-nullable columns
 * get defaults so that existing rows stay valid.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations;

/// <summary>
/// Existing mixture rows receive the empty string as their "number" value.
/// </summary>
[Migration(77)]
public class M077AlterTableMixture : Migration
{
    public override void Up()
    {
        Alter.Table("mixture")
            .AddColumn("number")
            .AsString()
            .WithDefaultValue("");
    }

    public override void Down()
    {
        Delete.Column("number")
            .FromTable("mixture");
    }
}

[Migration(76)]
public class M076AlterTableVerificationResult : Migration
{
    public override void Up()
    {
        // The column is non-nullable, so Guid.Empty is needed as a default to fill the rows that
        // already exist.
        Alter.Table("verificationresult")
            .AddColumn("serverid")
            .AsGuid()
            .NotNullable()
            .WithDefaultValue(Guid.Empty);

        // The two TEXT columns are nullable, so existing rows hold null in them.
        Alter.Table("verificationresult")
            .AddColumn("failurereasons")
            .AsCustom("TEXT")
            .Nullable();

        Alter.Table("verificationresult")
            .AddColumn("parameters")
            .AsCustom("TEXT")
            .Nullable();
    }

    public override void Down()
    {
        Delete.Column("serverid")
            .FromTable("verificationresult");

        Delete.Column("failurereasons")
            .FromTable("verificationresult");

        Delete.Column("parameters")
            .FromTable("verificationresult");
    }
}

[Migration(75)]
public class M075AlterTableCalibration : Migration
{
    public override void Up()
    {
        // Up converts these columns to TEXT. Down restores a 1000-character string for the first
        // two.
        Alter.Table("calibration")
            .AlterColumn("mixturechromatograms")
            .AsCustom("TEXT");

        Alter.Table("coefficient")
            .AlterColumn("values")
            .AsCustom("TEXT");

        // Unlike migration 70, these statements carry no provider condition, so both intervention
        // columns become nullable TEXT on any database.
        Alter.Table("intervention")
            .AlterColumn("oldobjectvalue")
            .AsCustom("TEXT")
            .Nullable();

        Alter.Table("intervention")
            .AlterColumn("newobjectvalue")
            .AsCustom("TEXT")
            .Nullable();
    }

    public override void Down()
    {
        Alter.Table("calibration")
            .AlterColumn("mixturechromatograms")
            .AsString(1000);

        Alter.Table("coefficient")
            .AlterColumn("values")
            .AsString(1000);

        // Down restores MEDIUMTEXT on every provider, including SQLite, which migration 70 had
        // given TEXT.
        Alter.Table("intervention")
            .AlterColumn("oldobjectvalue")
            .AsCustom("MEDIUMTEXT")
            .Nullable();

        Alter.Table("intervention")
            .AlterColumn("newobjectvalue")
            .AsCustom("MEDIUMTEXT")
            .Nullable();
    }
}

[Migration(74)]
public class M074AlterTablePeak : Migration
{
    public override void Up()
    {
        // Both new columns start at 0 and are then filled from the existing values below.
        Alter.Table("peak")
            .AddColumn("baseconcentration")
            .AsDouble().NotNullable()
             .WithDefaultValue(0);
        Alter.Table("peak")
            .AddColumn("baseuconcentration")
            .AsDouble().NotNullable()
             .WithDefaultValue(0);

        // These updates must follow both AddColumn calls because they write the new columns. WHERE
        // 1 = 1 matches every row, so a row with concentration 2.5 gets baseconcentration 2.5.
        Execute.Sql("UPDATE peak SET baseconcentration = concentration WHERE 1 = 1;");
        Execute.Sql("UPDATE peak SET baseuconcentration = uconcentration WHERE 1 = 1;");
    }

    public override void Down()
    {            
        Delete.Column("baseconcentration")
            .FromTable("peak");
        
        Delete.Column("baseuconcentration")
            .FromTable("peak");
    }
}

[Migration(73)]
public class M073AlterTableVerificationResult : Migration
{
    public override void Up()
    {
        // The column is non-nullable, so existing verification results get an empty string.
        Alter.Table("verificationresult")
            .AddColumn("mixtures")
            .AsString(1024).NotNullable()
             .WithDefaultValue("");
    }

    public override void Down()
    {            
        Delete.Column("mixtures")
            .FromTable("verificationresult");
    }
}

[Migration(72)]
public class M072AlterTableMixture : Migration
{
    public override void Up()
    {
        // Existing mixtures start with 0 in this column.
        Alter.Table("mixture")
            .AddColumn("isactiveforverification")
             .AsInt32()
             .WithDefaultValue(0);
    }

    public override void Down()
    {            
        Delete.Column("isactiveforverification")
            .FromTable("mixture");
    }
}

[Migration(71)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:File may only contain a single type", Justification = "Reviewed. Suppression is OK here.")]
public class M071AlterTablePeak : Migration
{
    public override void Up()
    {
        // Nulls are replaced before the NotNullable change, because existing null rows would
        // otherwise block the constraint.
        Execute.Sql("UPDATE peak SET componentgroupid = '00000000-0000-0000-0000-000000000000' WHERE componentgroupid is null;");
        Alter.Table("peak")
             .AlterColumn("componentgroupid")
             .AsGuid().NotNullable();
    }

    public override void Down()
    {
        // The order is reversed here: the column is first made nullable, then all-zero values
        // become null again. Rows that held that value before migration 71 also end up null.
        Alter.Table("peak")
             .AlterColumn("componentgroupid")
             .AsGuid().Nullable();
        Execute.Sql("UPDATE peak SET componentgroupid = null WHERE componentgroupid = '00000000-0000-0000-0000-000000000000';");
    }
}

[Migration(70)]
public class M070AlterTableIntervention : Migration
{
    public override void Up()
    {
        // IfDatabase limits each pair to one provider, MySQL with MEDIUMTEXT and SQLite with TEXT.
        // On other providers these two columns are not added.
        IfDatabase("mysql").Alter.Table("intervention")
             .AddColumn("oldobjectvalue")
             .AsCustom("MEDIUMTEXT")
             .Nullable();

        IfDatabase("mysql").Alter.Table("intervention")
             .AddColumn("newobjectvalue")
             .AsCustom("MEDIUMTEXT")
             .Nullable();

        IfDatabase("sqlite").Alter.Table("intervention")
            .AddColumn("oldobjectvalue")
            .AsCustom("TEXT")
            .Nullable();
            
        IfDatabase("sqlite").Alter.Table("intervention")
            .AddColumn("newobjectvalue")
            .AsCustom("TEXT")
            .Nullable();

        // Username is added on every provider, with an empty string for rows that already exist.
        Alter.Table("intervention")
             .AddColumn("username")
             .AsString().NotNullable()
             .WithDefaultValue("");
    }

    public override void Down()
    {
        // Down drops all three columns with no provider check.
        Delete.Column("oldobjectvalue")
            .FromTable("intervention");
        Delete.Column("newobjectvalue")
            .FromTable("intervention");
        Delete.Column("username")
            .FromTable("intervention");
    }
}
