/*
 * Holds the identifiers that migrations share: schema version numbers, table, column and
 * unique-constraint names, and parts of option names. Table, column and constraint values are the
 * same literals that migration 1 uses when it creates the schema. A value changed here therefore
 * no longer matches databases that were already migrated. The constants only give code one
 * spelling for objects that already exist.
 */
namespace Veltatec.DataBase.Helpers.Migration
{
    /// <summary>
    /// Typed long to match the version number that FluentMigrator's Migration attribute takes, so
    /// they can be passed to it directly.
    /// </summary>
    public static class MigrationVersion
    {
        public const long Version13 = 13;
        public const long Version14 = 14;
        public const long Version15 = 15;
        public const long Version16 = 16;
        public const long Version18 = 18;
        public const long Version19 = 19;
        public const long Version20 = 20;
        public const long Version21 = 21;
        public const long Version22 = 22;
        public const long Version23 = 23;
    }

    /// <summary>
    /// Every name here except property is a table that migration 1 creates.
    /// </summary>
    public static class MigrationTables
    {
        public const string Option = "option";
        public const string Chromatogram = "chromatogram";
        public const string Peak = "peak";
        public const string Property = "property";
        public const string Calibration = "calibration";
        public const string Coefficient = "coefficient";
        public const string MiddleChromatogram = "middlechromatogram";
        public const string MiddlePeak = "middlepeak";
    }

    public static class MigrationColumns
    {
        public const string IdColumnName = "id";
        public const string FlowNumber = "flownumber";
        public const string DateColumnName = "date";
        public const string IndexColumnName = "index";
        public const string AssayDateColumnName = "assaydate";
        public const string AssayTypeColumnName = "assaytype";
        public const string AtmospherePressureColumnName = "atmospherepressure";
        public const string ChromatLogramIdForeignKeyName = "chromatogramid";
        public const string AreaColumnName = "area";
        public const string HeightColumnName = "height";
        public const string TimeColumnName = "time";
        public const string NameIdColumnName = "nameid";
        public const string ValueColumnName = "value";
        public const string UValueColumnName = "uvalue";
        public const string Coefficient1_ColumnName = "coefficient1";
        public const string Coefficient2_ColumnName = "coefficient2";
        public const string Coefficient3_ColumnName = "coefficient3";
        /// <summary>
        /// These equal the names migration 1 gives the unique constraints on
        /// middlechromatogram(date) and middlepeak(date, index), so a later migration can find a
        /// constraint by name to drop or change it.
        /// </summary>
        public const string MiddleChromatogram_UC_Name = "UC_MIDDLECHROMATOGRAM";
        public const string MiddlePeak_UC_Name = "UC_MIDDLEPEAK";
    }
}

namespace Veltatec.DataBase.Helpers.Migrations
{
    /// <summary>
    /// Declared in the Helpers.Migrations namespace, which differs by one letter from the
    /// Helpers.Migration namespace above, so code that uses both sets needs both using directives.
    /// </summary>
    public static class ModuleOptionsPrefix
    {
        public const string CalcPrefix = "Calc";
        public const string WebPrefix = "Web";
    }

    public static class OptionsNames
    {
        public const string IsAtmospherePressureOption = "IsAtmospherePressure";
        public const string IsViewKilocalories = "IsViewKilocalories";
    }
}
