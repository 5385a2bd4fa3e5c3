namespace Veltatec.DataBase.Models;

public enum ErrorMessageType
{
	/// <summary>
	/// None is 0, the default value of an unset ErrorMessageType.
	/// </summary>
	None,
	Veltatec,
	Bot
}
