/*
 * Removes the option row named CalcRelativeCoefficients in Up and re-inserts it with value None in
 * Down. Both helpers build the row name by joining prefix and option name with no separator.
 */
using System;

using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// опция CalcRelativeCoefficients удаляется из таблицы option, 
    /// в которой содержится настройки плагина ДХ.
    /// </summary>
    [Migration(53)]
    public class M053DropOptionCalcRelativeCoefficients : Migration
    {
        public override void Up()
        {
            RemoveOption("Calc", "RelativeCoefficients");
        }

        public override void Down()
        {
            InsertOption("Calc", "RelativeCoefficients", "None");
        }

        void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // Each inserted row gets a freshly generated Guid as its id.
            Insert.IntoTable("option")
                .Row(new
                {
                    Id = Guid.NewGuid(),
                    Name = $"{prefix}{nameOption}",
                    Value = valueOption
                });
        }

        void RemoveOption(string prefix, string nameOption)
        {
            // Deletes every option row whose Name equals the joined string, e.g. Calc plus
            // RelativeCoefficients gives CalcRelativeCoefficients.
            Delete.FromTable("option")
                .Row(new { Name = $"{prefix}{nameOption}" });
        }
    }
}
