/*
 * Redefines the MySQL function HAS_CHECKCHRM so that it returns true for every input except 1.
 * Down puts back the earlier test, which is true only for 0. Other databases are left untouched,
 * since every statement is guarded by IfDatabase.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(8)]
    public class M008UpdateFunctionHasCheckChrm : Migration
    {
        public override void Up()
        {
            // Dropping first lets CREATE FUNCTION succeed whether or not the function already
            // exists.
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_CHECKCHRM`;");
            IfDatabase("mysql").Execute.Sql("CREATE FUNCTION HAS_CHECKCHRM(x INT) " +
                                            "  RETURNS BOOL " +
                                            "  LANGUAGE SQL BEGIN " +
                                            "  RETURN x <> 1; END;");
        }

        public override void Down()
        {
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_CHECKCHRM`;");
            IfDatabase("mysql").Execute.Sql("CREATE FUNCTION HAS_CHECKCHRM(x INT) " +
                                            "  RETURNS BOOL " +
                                            "  LANGUAGE SQL BEGIN " +
                                            "  RETURN x = 0; END;");
        }
    }
}
