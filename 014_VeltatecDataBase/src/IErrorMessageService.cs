/*
 * Declares storage for ErrorMessage entries: insert and delete by id, single lookups, paged and
 * full listings by date range, limited listings since a start time, and counts since a start time.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase;

public interface IErrorMessageService
{
	// Errors
	void InsertLog(ErrorMessage log);

	void DeleteLog(Guid id);

	ErrorMessage SelectLog(Guid id);

	Page<ErrorMessage> SelectLog(DateTime startDate, DateTime endDate, long page = 1, long itemsPerPage = 25);

	List<ErrorMessage> SelectLogTop(DateTime startDateTime, long limit = 25);

	/// <summary>
	/// Of the two SelectLastError overloads, this one also takes a type; both return a nullable
	/// ErrorMessage.
	/// </summary>
	ErrorMessage? SelectLastError(DateTime startDateTime, ErrorMessageType errorMessageType);

	ErrorMessage SelectError(DateTime startDateTime, long offset = 0);

	long SelectErrorCount(DateTime startDateTime);

	List<ErrorMessage> SelectErrors(DateTime startDate, DateTime endDate);

	ErrorMessage? SelectLastError(DateTime startDateTime);
}
