/*
 * Builds storage for relative response factors: a header table relativeresponsetable with three
 * chromatogram ids and a flow number, and a child table relativeresponsefactor whose rows point
 * back by relativeresponsetableid and hold a factor between two name ids. Peak swaps its
 * relativecoefficient column for a string relativecomponent, and chromatogram gains a
 * relativeresponsetableid. Down undoes these steps, dropping the child's index before the child
 * table and that before the header table.
 */
using System;

using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// создает таблицу таблицы относительных факторов отклика RelativeResponseTable
    /// создает таблицу относительных факторов отклика RelativeResponseFactor
    /// удаляет колонку относительного коэффициента RealtiveCoefficient в таблице Peak
    /// добавляет колонку относительного компонента RelativeComponent в таблицу Peak
    /// добавляет колонкку идентификатора таблицы факроров RelativeResponseTableId в таблицу Chromatogram
    /// </summary>
    [Migration(52)]
    public class M052AddTablesRelRespTableFactors : Migration
    {
        public override void Up()
        {
            // Every column except id and created carries a default, so an insert must supply only
            // those two.
            Create.Table("relativeresponsetable")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("name").AsString().NotNullable().WithDefaultValue("")
                .WithColumn("created").AsDateTime().NotNullable()
                .WithColumn("isactive").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("chromatogramid1").AsGuid().NotNullable().WithDefaultValue(Guid.Empty)
                .WithColumn("chromatogramid2").AsGuid().NotNullable().WithDefaultValue(Guid.Empty)
                .WithColumn("chromatogramid3").AsGuid().NotNullable().WithDefaultValue(Guid.Empty)
                .WithColumn("flownumber").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("isused").AsBoolean().NotNullable().WithDefaultValue(false);

            // No foreign key is declared; the link to relativeresponsetable rests only on matching
            // id values.
            Create.Table("relativeresponsefactor")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("relativeresponsetableid").AsGuid().NotNullable()
                .WithColumn("nameid").AsString().NotNullable()
                .WithColumn("bynameid").AsString().NotNullable()
                .WithColumn("factor").AsDouble().NotNullable();

            // Indexes the link column so reading all factors of one table does not scan the whole
            // factor table.
            Create.Index("IDX_RELATIVERESPONSEID")
                .OnTable("relativeresponsefactor")
                .OnColumn("relativeresponsetableid");

            Delete.Column("relativecoefficient").FromTable("peak");

            // The default fills existing peak rows, which adding a NOT NULL column to a populated
            // table requires.
            Alter.Table("peak")
                .AddColumn("relativecomponent").AsString().NotNullable().WithDefaultValue("");

            Alter.Table("chromatogram")
                .AddColumn("relativeresponsetableid").AsGuid().NotNullable().WithDefaultValue(Guid.Empty);
        }

        public override void Down()
        {
            Delete.Column("relativecomponent").FromTable("peak");

            // Rows get 0 here; whatever the column held before Up dropped it is not recovered.
            Alter.Table("peak")
                .AddColumn("relativecoefficient").AsInt32().NotNullable().WithDefaultValue(0);

            Delete.Column("relativeresponsetableid").FromTable("chromatogram");

            // The index is removed before its table, the reverse of the creation order in Up.
            Delete.Index("IDX_RELATIVERESPONSEID").OnTable("relativeresponsefactor");

            Delete.Table("relativeresponsefactor");
            Delete.Table("relativeresponsetable");
        }
    }
}
