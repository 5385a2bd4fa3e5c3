/*
 * Declares Select and Update pairs for each settings group: startup, web, Modbus, calculation,
 * logging, reports, Schewhart, recalculation, PUK and bot. Processes has a Select plus ping, start
 * and stop calls. BackupOptions returns its result as a string.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase;

public interface IOptionService
{
	CalcOptions SelectCalcOptions();

	StartupOptions SelectStartupOptions();

	Processes SelectProcesses();

	void ProcessesPing();

	void ProcessesStart();

	void ProcessesStop();

	void UpdateStartupOptions(StartupOptions options);

	WebOptions SelectWebOptions();

	void UpdateWebOptions(WebOptions options);

	ModbusOptions SelectModbusOptions();

	void UpdateCalcOptions(CalcOptions options);

	void UpdateModbusOptions(ModbusOptions options);

	LogOptions SelectLogOptions();

	void UpdateLogOptions(LogOptions value);

	ReportOptions SelectReportOptions();

	void UpdateReportOptions(ReportOptions options);

	SchewhartOptions SelectSchewhartOptions();

	void UpdateSchewhartOptions(SchewhartOptions value);

	ReCalcOptions SelectReCalcOptions();

	void UpdateReCalcOptions(ReCalcOptions value);

	PUKOptions SelectPUKOptions();

	void UpdatePUKOptions(PUKOptions options);

	BotOptions SelectBotOptions();

	void UpdateBotOptions(BotOptions options);

	string BackupOptions();
}
