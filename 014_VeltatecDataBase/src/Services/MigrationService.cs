/*
 * Runs FluentMigrator against MySQL to apply every pending migration found in this assembly.
 */
using System;
using System.Configuration;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// Brings the database named by the connectionstring setting up to the last migration.
    /// </summary>
    public class MigrationService : IMigrationService
    {
        private readonly string _connectionString;

        public MigrationService(string connectionString = null)
        {
            // An explicit connection string wins; otherwise the connectionstring app setting is
            // read once, here.
            _connectionString = connectionString ?? ConfigurationManager.AppSettings["connectionstring"];
        }

        public void Up()
        {
            // A separate service provider is built for each call and disposed at its end, so no
            // runner state outlives Up.
            using (var provider = new ServiceCollection()
                       .AddFluentMigratorCore()
                       .ConfigureRunner(rb => rb.AddMySql5()
                           .WithGlobalConnectionString(_connectionString)
                           .ScanIn(typeof(MigrationService).Assembly).For.Migrations())
                       .BuildServiceProvider(false))
            {
                // Applies pending migrations in version order and skips those already recorded.
                provider.GetRequiredService<IMigrationRunner>().MigrateUp();
            }
        }
    }
}
