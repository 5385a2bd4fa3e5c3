/*
 * Migration 63 reworks the Modbus options. It replaces ModbusServerRtu with ModbusServerRtuEnable
 * and adds ModbusSeparateDatastores plus byte-order options for TCP and RTU. It then appends
 * '#00000' to the RTU-related option names. Down restores ModbusServerRtu as "True" and removes
 * the four options that Up inserted.
 */
using System;
using FluentMigrator;
using FluentMigrator.Builders.Insert;

namespace Veltatec.DataBase.Migrations
{
    [Migration(63)]
    public class M063InsertModbusOptions : Migration
    {
        public override void Up()
        {
            // The old ModbusServerRtu row is deleted before its replacement flag is inserted.
            RemoveOption("Modbus", "ServerRtu");

            InsertOption("Modbus", "ServerRtuEnable", "True");

            InsertOption("Modbus", "SeparateDatastores", "False");

            InsertOption("Modbus", "TcpByteOrder", "_4321");
            InsertOption("Modbus", "RtuByteOrder", "_4321");

            // The rename runs after the inserts, so it catches new rows too. ModbusServerRtuEnable
            // matches 'ModbusServerRtu%' and becomes ModbusServerRtuEnable#00000, and
            // ModbusRtuByteOrder matches 'ModbusRtu%'. ModbusTcpByteOrder and
            // ModbusSeparateDatastores match neither pattern and keep their names. MySQL joins
            // strings with CONCAT and SQLite with ||, so only the statement for the current
            // database runs.
            IfDatabase("mysql").Execute.Sql("UPDATE `option` set name = CONCAT(name, '#00000') WHERE name LIKE 'ModbusRtu%' OR name LIKE 'ModbusServerRtu%'");
            IfDatabase("sqlite").Execute.Sql("UPDATE `option` set name = name || '#00000' WHERE name LIKE 'ModbusRtu%' OR name LIKE 'ModbusServerRtu%'");
        }

        public override void Down()
        {
            InsertOption("Modbus", "ServerRtu", "True");

            RemoveOption("Modbus", "ServerRtuEnable");

            RemoveOption("Modbus", "SeparateDatastores");

            RemoveOption("Modbus", "TcpByteOrder");
            RemoveOption("Modbus", "RtuByteOrder");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new { Id = Guid.NewGuid(), Name = prefix + nameOption, Value = valueOption });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new { Name = prefix + nameOption });
        }
    }
}
