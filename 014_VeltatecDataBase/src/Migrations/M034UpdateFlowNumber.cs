/*
 * Shifts flownumber down by one in chromatogram, peak and property, so a stored 1 becomes 0 and 2
 * becomes 1; Down adds one back to every row. The table name is spliced into the SQL text.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(34)]
    public class M034UpdateFlowNumber : Migration
    {
        public override void Up()
        {
            SqlUp("chromatogram");
            SqlUp("peak");
            SqlUp("property");
        }

        public override void Down()
        {
            SqlDown("chromatogram");
            SqlDown("peak");
            SqlDown("property");
        }

        private void SqlUp(string table)
        {
            // Applies to every row with no filter, so running it twice would shift by two.
            var sqlSentence = $"UPDATE {table} SET flownumber = flownumber - 1;";
            Execute.Sql(sqlSentence);
        }

        private void SqlDown(string table)
        {
            var sqlSentence = $"UPDATE {table} SET flownumber = flownumber + 1;";
            Execute.Sql(sqlSentence);
        }
    }
}
