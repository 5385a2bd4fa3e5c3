/*
 * Adds the calculation module's atmospheric-pressure option to the option table with the value
 * False, and removes it again on rollback. The helpers build the stored name by putting the module
 * prefix in front of the option name, so Up and Down address the same row.
 */
using System;

using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;
using Veltatec.DataBase.Helpers.Migrations;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version19)]
#pragma warning disable CS0618
    public class M019InsertCalcIsAtmospherePressure : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            InsertOption(ModuleOptionsPrefix.CalcPrefix, OptionsNames.IsAtmospherePressureOption, bool.FalseString);
        }

        public override void Down()
        {
            RemoveOption(ModuleOptionsPrefix.CalcPrefix, OptionsNames.IsAtmospherePressureOption);
        }

        /// <summary>
        /// A new Guid is generated on every call, so repeated inserts never share an id; the value
        /// is whatever string the caller passes.
        /// </summary>
        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable(MigrationTables.Option).Row(new
            {
                id = Guid.NewGuid(),
                name = prefix + nameOption,
                value = valueOption
            });
        }

        /// <summary>
        /// Deletes by name alone, so any row with the concatenated name is removed, including rows
        /// that Up did not create.
        /// </summary>
        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable(MigrationTables.Option).Row(new
            {
                name = prefix + nameOption
            });
        }
    }
}
