/*
 * Creates the MySQL MEMORY tables that hold running task state and the latest sensor readings;
 * their columns match the TaskData and SensorData rows. Init opens the injected connection and
 * runs each statement through its own command. It closes the connection again even when a
 * statement throws.
 */
using System.Data.Common;
using System.Configuration;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// The MEMORY tables that hold the running tasks and the latest sensor readings.
    /// </summary>
    public class DbMemory : IDbMemory
    {
        private readonly DbConnection _connection;

        public DbMemory(DbConnection connection)
        {
            _connection = connection;
            // The connection string comes from the connectionstring app setting and replaces
            // whatever the injected connection had.
            _connection.ConnectionString = ConfigurationManager.AppSettings["connectionstring"];
        }

        public void Init(bool deleteExistingData, bool recreateTables)
        {
            _connection.Open();
            try
            {
                // Recreating drops both tables first, so the CREATE statements below build them
                // with the current column list instead of keeping an older layout.
                if (recreateTables)
                    Execute("DROP TABLE IF EXISTS `mtaskdata`; DROP TABLE IF EXISTS `msensordata`;");
                // IF NOT EXISTS keeps existing tables and their rows when recreateTables is false.
                Execute("CREATE TABLE IF NOT EXISTS `mtaskdata` (`id` INT NOT NULL PRIMARY KEY, `actioncode` INT NOT NULL DEFAULT 0, " +
                        "`analysingflow` INT NOT NULL DEFAULT -1, `currentaction` VARCHAR(255) NOT NULL DEFAULT '', " +
                        "`currentstage` VARCHAR(255) NOT NULL DEFAULT '', `currentchromatogramcounter` VARCHAR(255) NOT NULL DEFAULT '', " +
                        "`analysistime` INT NOT NULL DEFAULT 0, `analysisstartedtime` BIGINT NOT NULL DEFAULT 0, " +
                        "`purgetime` INT NOT NULL DEFAULT 0, `purgestartedtime` BIGINT NOT NULL DEFAULT 0) ENGINE=MEMORY;");
                Execute("CREATE TABLE IF NOT EXISTS `msensordata` (`id` INT NOT NULL PRIMARY KEY, `type` INT NOT NULL DEFAULT 0, " +
                        "`name` VARCHAR(255) NOT NULL DEFAULT '', `unit` VARCHAR(255) NOT NULL DEFAULT '', `excess` TINYINT(1) NOT NULL DEFAULT 0, " +
                        "`fault` TINYINT(1) NOT NULL DEFAULT 0, `param1` DOUBLE NOT NULL DEFAULT 0, `currenterrorcode` SMALLINT UNSIGNED NOT NULL DEFAULT 0, " +
                        "`guid` CHAR(36) NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000') ENGINE=MEMORY;");
                // Clearing runs after creation, so it works on fresh and existing tables alike.
                if (deleteExistingData)
                    Execute("DELETE FROM `mtaskdata`; DELETE FROM `msensordata`;");
            }
            finally
            {
                _connection.Close();
            }
        }

        private void Execute(string sql)
        {
            // A new command for each statement, disposed right after; the connection must already
            // be open.
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
