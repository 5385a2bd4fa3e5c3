/*
 * Drops the middle chromatogram and middle peak tables, naming them by literal strings; Down
 * recreates nothing, so their data does not come back.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(17)]
#pragma warning disable CS0618
    public class M017DropTableMiddle : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Delete.Table("middlechromatogram");
            Delete.Table("middlepeak");
        }

        public override void Down() { }
    }
}
