using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Xunit;

namespace Veltatec.Tests.DataBase
{
    /// <summary>
    /// Migrates an emptied veltatec_test database once, as the Flow service does at start.
    /// </summary>
    public class MigratedDatabase
    {
        public MigratedDatabase()
        {
            using (var db = new DbServiceMySQL(new MySqlConnection()))
                db.Database.Execute("DROP DATABASE veltatec_test; CREATE DATABASE veltatec_test;");
            new MigrationService().Up();
            new DbMemory(new MySqlConnection()).Init(true, true);
        }
    }

    [CollectionDefinition("MariaDB")]
    public class MariaDbCollection : ICollectionFixture<MigratedDatabase> { }

    [Collection("MariaDB")]
    public class DataBaseTests
    {
        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        [Fact]
        public void EmptyDatabaseMigratesToLastVersionWithPeakColumnsInInsertOrder()
        {
            using (var db = Open())
            {
                Assert.Equal(91, db.Database.ExecuteScalar<long>("SELECT MAX(Version) FROM VersionInfo"));
                var columns = db.Database.Fetch<string>("SELECT column_name FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = 'peak' ORDER BY ordinal_position");
                Assert.Equal("id chromatogramid area height concentration uconcentration flownumber assaydate assaytype time nameid width05h platescount rjmax relativecomponent ismassconcentration componentgroupid istransformed rawconcentration rawuconcentration baseconcentration baseuconcentration unit rawunit",
                    string.Join(" ", columns));
            }
        }
    }
}
