/*
 * Declares what a mapper exposes: writing results, alarms, errors, commands, options and device
 * state to controllers.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Mapper
{
	public interface IMapper
	{
		void CleanError();
		void Update(int flow = 0);
		void Alarm(int flow, bool alarm);
		void SendError();

		void SendCommand(OutCommand command, int flow, bool value);
		void UpdateStartupOptions(StartupOptions startupOptions);
		void UpdateDeviceTask(uint deviceTask);
		void RebootModules();
	}
}
