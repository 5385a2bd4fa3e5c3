using System;
using System.Collections.Generic;
using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services {

  /// <summary>
  /// Error messaages operations
  /// </summary>
  public class ErrorMessageService : TableService, IErrorMessageService {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dbService">Database service</param>
    /// <param name="db">Database</param>
    /// <param name="culture">Culture</param>
    public ErrorMessageService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture) {
    }

    #region log table

    /// <summary>
    /// Insert a log 
    /// Note that the error incapsulate the occured time
    /// </summary>
    /// <param name="log">Log</param>
    public void InsertLog(ErrorMessage log) {
      // The row is inserted before the current status is updated, so the status only changes for
      // an error that was actually stored.
      Db.Insert(log);
      // Type and code are packed into one number: type 2 with code 15 gives 2 * 100000 + 15 =
      // 200015. This keeps types apart only while codes stay below 100000.
      DbService.Bridge.UpdateCurrentError(log.ErrorCode + 100000 * (int)log.ErrorType, log.ErrorDate);

   }

    /// <summary>
    /// Delete a log
    /// </summary>
    /// <param name="id">Log id to delete</param>
    public void DeleteLog(Guid id) {
      Db.Delete<ErrorMessage>(id);
    }

    /// <summary>
    /// Select a log
    /// </summary>
    /// <param name="id">Log id to select</param>
    public ErrorMessage SelectLog(Guid id) {
      return Db.SingleOrDefaultById<ErrorMessage>(id);
    }

    /// <summary>
    /// Select a list of logs page in a specified range
    /// </summary>
    /// <param name="startDate">Record start date</param>
    /// <param name="endDate">Record end date</param>
    /// <param name="page">One-based page to select</param>
    /// <param name="itemsPerPage">Maximum count of retrieved items per page of 25</param>
    public Page<ErrorMessage> SelectLog(DateTime startDate, DateTime endDate, long page = 1, long itemsPerPage = 25) {
      // BETWEEN includes both ends, so an error stamped exactly at endDate is returned; newest
      // errors come first.
      return Db.HPage<ErrorMessage>(page, itemsPerPage, "SELECT * FROM errormessage WHERE errordate BETWEEN @0 AND @1 ORDER BY errordate DESC", startDate, endDate);
    }

    /// <summary>
    /// Select a list of logs page in a specified range
    /// </summary>
    /// <param name="startDateTime">Record start date</param>
    /// <param name="limit">Maximum count of retrieved items per page of 25</param>
    public List<ErrorMessage> SelectLogTop(DateTime startDateTime, long limit = 25 ) {
      // Returns at most limit rows, newest first, from startDateTime onward with no upper bound.
      return Db.Fetch<ErrorMessage>("SELECT * FROM errormessage WHERE errordate >= @0 ORDER BY errordate DESC LIMIT @1", startDateTime, limit);
    }

    /// <summary>
    /// Select last error of a type in a specified range
    /// </summary>
    /// <param name="startDateTime">Start date inclusive</param>
    /// <param name="errorMessageType">Error type</param>
    public ErrorMessage SelectLastError(DateTime startDateTime, ErrorMessageType errorMessageType) {
      return Db.FirstOrDefault<ErrorMessage>("SELECT * FROM errormessage WHERE errordate >= @0 AND errortype = @1 ORDER BY errordate DESC LIMIT 1", startDateTime, errorMessageType);
    }

    /// <summary>
    /// Select last error in a specified range
    /// </summary>
    /// <param name="startDateTime">Start date inclusive</param>
    public ErrorMessage SelectLastError(DateTime startDateTime) {
      return Db.FirstOrDefault<ErrorMessage>("SELECT * FROM errormessage WHERE errordate >= @0 ORDER BY errordate DESC LIMIT 1", startDateTime);
    }

    /// <summary>
    /// Select an error in a specified range skipping the latest ones
    /// </summary>
    /// <param name="startDateTime">Start date inclusive</param>
    /// <param name="offset">Number of latest errors to skip</param>
    ErrorMessage IErrorMessageService.SelectError(DateTime startDateTime, long offset) {
      // A negative offset is treated as 0 and returns the newest error. An offset past the last
      // row returns null.
      if(offset < 0)
        offset = 0;
     return Db.FirstOrDefault<ErrorMessage>("SELECT * FROM errormessage WHERE errordate >= @0 ORDER BY errordate DESC LIMIT 1 OFFSET @1", startDateTime, offset);
    }

    /// <summary>
    /// Select count of errors in a specified range
    /// </summary>
    /// <param name="startDateTime">Start date inclusive</param>
    long IErrorMessageService.SelectErrorCount(DateTime startDateTime) {
      // COUNT always returns one row, so the result is 0 when no errors match.
      return Db.FirstOrDefault<long>("SELECT COUNT(*) FROM errormessage WHERE errordate >= @0", startDateTime);
    }

    /// <summary>
    /// Select a list of error messages in a range
    /// </summary>
    /// <param name="startDate">Range start</param>
    /// <param name="endDate">Range end</param>
    public List<ErrorMessage> SelectErrors(DateTime startDate, DateTime endDate) {
      return Db.Fetch<ErrorMessage>("SELECT * FROM errormessage WHERE errordate BETWEEN @0 AND @1 ORDER BY errordate DESC", startDate, endDate);
    }


    #endregion

  }

}
