using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services {
  /// <summary>
  /// Note operations
  /// </summary>
  public class NoteService : TableService, INoteService {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dbService">Database service</param>
    /// <param name="db">Database</param>
    /// <param name="culture">Culture</param>
    public NoteService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture) {

    }

    /// <summary>
    /// Select a note by its code and language
    /// </summary>
    /// <param name="code">Note code</param>
    /// <param name="language">Language code</param>
    public Note SelectNoteByCode(int code, string language = null) {
      // When no language is given, the culture from the web options is used, which costs an extra
      // options query.
      if (language == null)
        language = DbService.Option.SelectWebOptions().CultureName;
      // Returns null when no note exists for that code and language; there is no fallback to
      // another language.
      return Db.FirstOrDefault<Note>("WHERE code = @0 AND language = @1", code, language);
    }


  }

}
