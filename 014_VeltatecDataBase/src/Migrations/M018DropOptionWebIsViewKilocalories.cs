/*
 * Deletes the web module's kilocalories-visibility option from the option table, and on rollback
 * reinserts it with the value False. Both helpers identify the option by the module prefix
 * concatenated with the option name, so Up and Down address the same row.
 */
using System;

using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;
using Veltatec.DataBase.Helpers.Migrations;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version18)]
#pragma warning disable CS0618
    public class M018DropOptionWebIsViewKilocalories : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            RemoveOption(ModuleOptionsPrefix.WebPrefix, OptionsNames.IsViewKilocalories);
        }

        public override void Down()
        {
            InsertOption(ModuleOptionsPrefix.WebPrefix, OptionsNames.IsViewKilocalories, bool.FalseString);
        }
        /// <summary>
        /// Each insert gets a fresh Guid as its id, and the value is stored as the string from
        /// bool.FalseString.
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
        /// The match is on the concatenated name only, so every row with that name is removed.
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
