/*
 * Holds three values, None 0, Veltatec 1 and Bot 2; every other member aliases one of them.
 */
namespace Veltatec.DataBase.Models;

public enum ErrorMessageType
{
	None,
	Veltatec,
	Bot,
	BusyBoxError = Veltatec,
	ChromatographError = Veltatec,
	Device = Veltatec,
	VeltatecAppError = Bot,
	Error = Bot,
	OneError = Bot,
}
