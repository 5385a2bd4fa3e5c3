/*
 * Looks up a Note by numeric code and an optional language.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase;

public interface INoteService
{
	Note SelectNoteByCode(int code, string? language = null);
}
