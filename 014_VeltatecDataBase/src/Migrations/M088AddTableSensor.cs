/*
 * Renames externalparametersource to sensor and reshapes it. The per-protocol connection columns
 * are folded into one JSON text column, parameters, the old type codes are remapped, and the flat
 * columns are dropped. Sensors stored as pipe-delimited values in option rows named
 * BotSensorOptions are moved into the table. The data steps run on MySQL only, while the schema
 * steps run on every engine. Order matters: parameters is filled before its source columns are
 * deleted, and type is read for the JSON before it is remapped.
 */
using FluentMigrator;
using System;
using System.Linq;

namespace Veltatec.DataBase.Migrations
{
    [Migration(88)]
    public class M088AddTableSensor : Migration
    {
        public override void Up()
        {

            // Renaming first lets every later step address the table as sensor.
            Rename.Table("externalparametersource").To("sensor");
            Rename.Column("sourcetype").OnTable("sensor").To("type");
            // unit and nameid default to empty strings so existing rows satisfy them; parameters
            // stays nullable until the update below fills it.
            Alter.Table("sensor").AddColumn("unit").AsString().NotNullable().WithDefaultValue("");
            Alter.Table("sensor").AddColumn("nameid").AsString().WithDefaultValue("");
            Alter.Table("sensor").AddColumn("ispolling").AsBoolean().WithDefaultValue(false);
            Alter.Table("sensor").AddColumn("parameters").AsCustom("TEXT").Nullable();

            // The JSON layout follows the old type. Type 0 gets slave id, TCP host and port plus
            // register settings, and type 1 gets the serial port settings plus the same register
            // settings. Any other type gets {"Value":"0"}. Every value is wrapped in quotes, so
            // numbers are stored as JSON strings. The C# escapes put \" into the SQL literal,
            // which MySQL reads as a plain quote.
            IfDatabase("mysql").Execute.Sql("update `sensor` \r\n" +
                "set `parameters` =\r\n" +
                "case `type`\r\n" +
                "when 0 then CONCAT('{\\\"SlaveId\\\":\\\"', slaveid,'\\\",\\\"Host\\\":\\\"', tcpHost,'\\\",\\\"Port\\\":\\\"', tcpport,'\\\",\\\"ReadTimeout\\\":\\\"'," +
                " ReadTimeout,'\\\",\\\"RegisterType\\\":\\\"', RegisterType,'\\\",\\\"ByteOrder\\\":\\\"', ByteOrder,'\\\",\\\"StartAddress\\\":\\\"', StartAddress,'\\\",\\\"ParameterType\\\":" +
                "\\\"', ParameterType,'\\\",\\\"Rs420ValueMin\\\":\\\"', Rs420ValueMin,'\\\",\\\"Rs420ValueMax\\\":\\\"', Rs420ValueMax,'\\\"}')\r\n" +
                "when 1 then CONCAT('{\\\"SlaveId\\\":\\\"', slaveid,'\\\",\\\"RtuComPort\\\":\\\"', RtuComPort,'\\\",\\\"RtuComBaudRate\\\":\\\"', RtuComBaudRate,'\\\",\\\"RtuComDataBits\\\":" +
                "\\\"', RtuComDataBits,'\\\",\\\"RtuComParity\\\":\\\"', RtuComParity,'\\\",\\\"RtuComStopBits\\\":\\\"', RtuComStopBits,'\\\",\\\"ReadTimeout\\\":\\\"', ReadTimeout," +
                "'\\\",\\\"RegisterType\\\":\\\"', RegisterType,'\\\",\\\"ByteOrder\\\":\\\"', ByteOrder,'\\\",\\\"StartAddress\\\":" +
                "\\\"', StartAddress,'\\\",\\\"ParameterType\\\":\\\"', ParameterType,'\\\",\\\"Rs420ValueMin\\\":\\\"', Rs420ValueMin,'\\\",\\\"Rs420ValueMax\\\":\\\"', Rs420ValueMax,'\\\"}')\r\n" +
                "else '{\\\"Value\\\":\\\"0\\\"}' end;");

            // Must follow the JSON step, which still needs the old codes: 0 becomes 2, 1 becomes
            // 3, and everything else becomes 1.
            IfDatabase("mysql").Execute.Sql("update `sensor` \r\n" +
                "set `type` =\r\n" +
                "case `type`\r\n" +
                "when 0 then 2\r\n" +
                "when 1 then 3\r\n" +
                "else 1 end;");

            // These columns are dropped only after their values have been copied into parameters.
            Delete.Column("slaveid").FromTable("sensor");
            Delete.Column("tcphost").FromTable("sensor");
            Delete.Column("tcpport").FromTable("sensor");
            Delete.Column("rtucomport").FromTable("sensor");
            Delete.Column("rtucombaudrate").FromTable("sensor");
            Delete.Column("rtucomdatabits").FromTable("sensor");
            Delete.Column("rtucomparity").FromTable("sensor");
            Delete.Column("rtucomstopbits").FromTable("sensor");
            Delete.Column("byteorder").FromTable("sensor");
            Delete.Column("readtimeout").FromTable("sensor");
            Delete.Column("registertype").FromTable("sensor");
            Delete.Column("startaddress").FromTable("sensor");
            Delete.Column("parametertype").FromTable("sensor");
            Delete.Column("rs420valuemin").FromTable("sensor");
            Delete.Column("rs420valuemax").FromTable("sensor");
            Delete.Column("sensortype").FromTable("sensor");

            // Each option value is split on '|'. Field 1 becomes id, field 2 becomes name and also
            // selects the type code and unit string, field 3 maps 'True' to ispolling 1 and
            // anything else to 0, and field 4 is copied as parameters. Example:
            // '5|Hydrogen|True|{...}' yields id 5, name Hydrogen, type 5, unit VolPPM and
            // ispolling 1. nameid is left empty.
            IfDatabase("mysql").Execute.Sql("insert into `sensor` (`id`, `name`, `nameid`, `type`, `unit`, `ispolling`, `parameters`)\r\n" +
                "select \r\n" +
                "SUBSTRING_INDEX(value, '|', 1),\r\n" +
                "SUBSTRING_INDEX(SUBSTRING_INDEX(value, '|', 2), '|', -1),\r\n" +
                "'',\r\n" +
                "case SUBSTRING_INDEX(SUBSTRING_INDEX(value, '|', 2), '|', -1)\r\n" +
                "\twhen 'Temperature' then 4\r\n" +
                "    when 'Hydrogen' then 5\r\n" +
                "    when 'Flowmeter' then 6\r\n" +
                "    when 'KongPrima' then 7\r\n" +
                "    when 'FASWDewPoint' then 8\r\n" +
                "    when 'FASWCalculatedDewPoint' then 9\r\n" +
                "    when 'MIDA15' then 10\r\n" +
                "    when 'Korund001MRS' then 11\r\n" +
                "    else 0 end,\r\n" +
                "case SUBSTRING_INDEX(SUBSTRING_INDEX(value, '|', 2), '|', -1)\r\n" +
                "\twhen 'Temperature' then 'DegreeCelsius'\r\n" +
                "    when 'Hydrogen' then 'VolPPM'\r\n" +
                "    when 'Flowmeter' then 'Lh'\r\n" +
                "    when 'KongPrima' then 'DegreeCelsius'\r\n" +
                "    when 'FASWDewPoint' then 'DegreeCelsius'\r\n" +
                "    when 'FASWCalculatedDewPoint' then 'DegreeCelsius'\r\n" +
                "    when 'MIDA15' then 'kPa'\r\n" +
                "    when 'Korund001MRS' then 'kPa'\r\n" +
                "    else 0 end,\r\n" +
                "case SUBSTRING_INDEX(SUBSTRING_INDEX(value, '|', 3), '|', -1)\r\n" +
                "\twhen 'False' then 0\r\n" +
                "    when 'True' then 1\r\n" +
                "    else 0 end,\r\n" +
                "SUBSTRING_INDEX(SUBSTRING_INDEX(value, '|', 4), '|', -1)\r\n" +
                "from `option`\r\n" +
                "where name like 'BotSensorOptions%'");

            // Runs after the insert, because these option rows are its source.
            IfDatabase("mysql").Execute.Sql("DELETE from `option` where name like 'BotSensorOptions%'");

        }

        public override void Down()
        {

        }
    }

}
