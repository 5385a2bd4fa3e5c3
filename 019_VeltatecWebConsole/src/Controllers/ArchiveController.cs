/*
 * Serves the console's archive pages: paged lists of log files from folders set in the database,
 * viewing and download of one log file, and filtered histories of error messages and interventions
 * with CSV and PDF export. Every log action gets its folder from GetLogFilePath, and the lists are
 * built in memory by LogFilesCollection from a directory listing. The error and intervention
 * screens come as GET/POST pairs. The POST checks the filter form and redirects to the GET with
 * the filter in the query string and the page reset to 1. The GET fills any missing filter values
 * and asks the database service for pages of 25.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Global.Helpers;
using Veltatec.WebConsole.Models;
using Veltatec.WebConsole.Models.ViewModels;
using NPoco;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Controllers
{
	/// <summary>
	/// DbService and the helpers GetFieldName, Utf8ToWin1251 and RenderRazorViewToString are called
	/// unqualified and are not declared in this class, so they come from BaseController.
	/// </summary>
	public class ArchiveController : BaseController
	{
		/// <summary>
		/// Bound from the query string by LogFileDetails and LogFilesDownload and passed into every
		/// LogFileViewModel.
		/// </summary>
		public enum LogType
		{
			Veltatec, Bot, Web, Modbus, Sensor
		}

		public ArchiveController (IDbService dbService) : base(dbService)
		{
		}

		[HttpGet]
		public ActionResult Index ()
		{
			return RedirectToAction(nameof(LogFilesVeltatec));
		}

		private string GetLogFilePath (LogType log)
		{
			// The log options are fetched anew on every call rather than kept in a field.
			LogOptions logOptions = DbService.Option.SelectLogOptions();
			switch (log)
			{
				case LogType.Veltatec:
					return logOptions.FilePathVeltatec;
				case LogType.Bot:
					return logOptions.FilePathBot;
				case LogType.Web:
					// Web logs use a fixed folder that does not depend on the stored options.
					return @"c:\weblogs";
				case LogType.Modbus:
					// Modbus and sensor logs sit in subfolders of the bot folder; a bot path of
					// D:\logs gives D:\logs\modbus.
					return logOptions.FilePathBot + @"\modbus";
				case LogType.Sensor:
					return logOptions.FilePathBot + @"\sensor";
				default:
					// Reached only by an undefined value cast to LogType; callers read null as
					// having no folder.
					return null;
			}
		}

		private Page<LogFileViewModel> LogFilesCollection (LogType log, int? page)
		{
			string logFilePath = GetLogFilePath(log);
			if (logFilePath == null)
			{
				// The listing actions then pass this null straight to their view as the model.
				return null;
			}

			string[] files;
			// A missing or unreadable folder gives an empty list instead of an error page, because
			// every exception is caught here.
			try
			{
				files = Directory.GetFiles(logFilePath, "*.log");
			}
			catch
			{
				files = new string[0];
			}

			// Only .log files directly in the folder are listed, sorted descending by full path.
			// No encoding is given because a list entry is not read.
			List<LogFileViewModel> logFiles = files
				.OrderByDescending(x => x)
				.Select(x => new LogFileViewModel(x, log, null))
				.ToList();

			// A missing page number means the first page; the page size of 25 matches the
			// database-backed screens below.
			Page<LogFileViewModel> result = new Page<LogFileViewModel>
			{
				CurrentPage = page ?? 1,
				ItemsPerPage = 25,
				TotalItems = logFiles.Count,
			};
			// Rounds up by hand: 60 files give 60 / 25 = 2 with a remainder of 10, so there are 3
			// pages, and 0 files give 0 pages.
			result.TotalPages = result.TotalItems / result.ItemsPerPage;
			if (result.TotalItems % result.ItemsPerPage != 0)
			{
				result.TotalPages++;
			}
			// Page 3 of 60 files skips 50 and takes 10, and a page past the end gives no items. A
			// page of 0 or less makes the Skip count negative, which LINQ treats as zero, so the
			// first 25 are shown.
			result.Items = logFiles
				.Skip((int) (result.ItemsPerPage * (result.CurrentPage - 1)))
				.Take((int) result.ItemsPerPage)
				.ToList();
			return result;
		}

		[HttpGet]
		public ActionResult LogFilesVeltatec (int? page)
		{
			Page<LogFileViewModel> logFiles = LogFilesCollection(LogType.Veltatec, page);

			// The five listing actions differ only in the log type and the action name stored here
			// for the view.
			ViewData["pageActionName"] = nameof(LogFilesVeltatec);
			return View(logFiles);
		}

		[HttpGet]
		public ActionResult LogFilesBot (int? page)
		{
			Page<LogFileViewModel> logFiles = LogFilesCollection(LogType.Bot, page);

			ViewData["pageActionName"] = nameof(LogFilesBot);
			return View(logFiles);
		}

		[HttpGet]
		public ActionResult LogFilesWeb (int? page)
		{
			Page<LogFileViewModel> logFiles = LogFilesCollection(LogType.Web, page);

			ViewData["pageActionName"] = nameof(LogFilesWeb);
			return View(logFiles);
		}

		[HttpGet]
		public ActionResult LogFilesModbus (int? page)
		{
			Page<LogFileViewModel> logFiles = LogFilesCollection(LogType.Modbus, page);

			ViewData["pageActionName"] = nameof(LogFilesModbus);
			return View(logFiles);
		}

		[HttpGet]
		public ActionResult LogFilesSensor (int? page)
		{
			Page<LogFileViewModel> logFiles = LogFilesCollection(LogType.Sensor, page);

			ViewData["pageActionName"] = nameof(LogFilesSensor);
			return View(logFiles);
		}

		[HttpGet]
		public ActionResult LogFileDetails (LogType log, string name)
		{
			string logFilePath = GetLogFilePath(log);
			if (logFilePath == null)
			{
				return RedirectToAction(nameof(Index));
			}

			// Drops any directory part of the requested name, so the file is looked up only
			// directly inside the configured folder.
			name = Path.GetFileName(name);
			// Veltatec logs are read as Windows-1251 and every other log type as UTF-8; a new log
			// type written in 1251 needs adding here or its text will be garbled.
			Encoding encoding = log == LogType.Veltatec ? Encoding.GetEncoding(1251) : Encoding.UTF8;
			// No existence check is made here, unlike in LogFilesDownload; the view model gets the
			// combined path as it is.
			LogFileViewModel logFile = new LogFileViewModel(Path.Combine(logFilePath, name), log, encoding);
			return View(logFile);
		}

		[HttpGet]
		public ActionResult LogFilesDownload (LogType log, string name)
		{
			string logFilePath = GetLogFilePath(log);
			// GetFileName returns null for a null name, and the check below depends on that.
			name = Path.GetFileName(name);
			if (logFilePath != null && name != null)
			{
				logFilePath = Path.Combine(logFilePath, name);

				if (System.IO.File.Exists(logFilePath))
				{
					// FileShare.ReadWrite lets the file be opened while another process still
					// holds it open for writing. The stream is handed to the FileResult and is not
					// closed in this method.
					FileStream fs = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					return File(fs, "text/plain", name);
				}
			}

			// Any failure lands on Index, which in turn redirects to the Veltatec log list.
			return RedirectToAction(nameof(Index));
		}


		[HttpGet]
		public ActionResult ErrorMessage (
			DateTime? dateTimeFrom,
			DateTime? dateTimeTo,
			int? page)
		{
			// Without a filter the range runs from 00:00 on the same calendar date one year back
			// up to the current moment; a request at 14:30 ends at 14:30 today.
			if (!dateTimeFrom.HasValue)
			{
				dateTimeFrom = DateTime.Now.AddYears(-1).Date;
			}
			if (!dateTimeTo.HasValue)
			{
				dateTimeTo = DateTime.Now;
			}

			// Paging is done by the database here, not in memory as for log files.
			Page<ErrorMessage> list = DbService.ErrorMessage.SelectLog(
				dateTimeFrom.Value,
				dateTimeTo.Value,
				page ?? 1,
				25);
			// The paging figures are copied unchanged and only the rows are wrapped in view
			// models.
			ErrorMessageFilteredViewModel model = new ErrorMessageFilteredViewModel
			{
				ErrorMessageDateTimeRange = new ErrorMessageDateTimeRangeViewModel(
					dateTimeFrom.Value,
					dateTimeTo.Value),
				ErrorMessage = new Page<ErrorMessageViewModel>
				{
					CurrentPage = list.CurrentPage,
					ItemsPerPage = list.ItemsPerPage,
					TotalItems = list.TotalItems,
					TotalPages = list.TotalPages,
					Items = list.Items.ConvertAll(x => new ErrorMessageViewModel(x)),
				},
			};

			// The range also goes to ViewBag next to the model.
			ViewBag.DateTimeFrom = model.ErrorMessageDateTimeRange.DateTimeFrom;
			ViewBag.DateTimeTo = model.ErrorMessageDateTimeRange.DateTimeTo;

			return View(model);
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult ErrorMessage (ErrorMessageFilteredViewModel collection)
		{
			if (ModelState.IsValid)
			{
				// The anonymous property names DateTimeFrom and DateTimeTo become query values
				// that bind to the GET action's parameters, and page is reset to 1 so a new filter
				// starts at its first page.
				return RedirectToAction(
					nameof(ErrorMessage),
					new
					{
						collection.ErrorMessageDateTimeRange.DateTimeFrom,
						collection.ErrorMessageDateTimeRange.DateTimeTo,
						page = 1,
					});
			}

			// An invalid form is shown again with the posted model and no database query.
			return View(collection);
		}

		private string GetCsvErrorList (DateTime dateTimeFrom, DateTime dateTimeTo)
		{
			// Unlike the paged screen, the export reads every error in the range at once.
			List<ErrorMessage> list = DbService.ErrorMessage.SelectErrors(dateTimeFrom, dateTimeTo);
			CultureInfo cultureInfo = CultureHelper.GetCurrentCultureInfo();
			Csv output = new Csv(cultureInfo, ";");
			Type fieldsType = typeof(ErrorMessageViewModel);

			// Header row: a numbering column, then each field's display name from GetFieldName, or
			// the property name when that returns null.
			output.Add("#");
			output.Add(GetFieldName(fieldsType, nameof(ErrorMessageViewModel.ErrorDate)) ?? nameof(ErrorMessageViewModel.ErrorDate));
			output.Add(GetFieldName(fieldsType, nameof(ErrorMessageViewModel.ErrorTypeName)) ?? nameof(ErrorMessageViewModel.ErrorTypeName));
			output.Add(GetFieldName(fieldsType, nameof(ErrorMessageViewModel.ErrorCode)) ?? nameof(ErrorMessageViewModel.ErrorCode));
			output.Add(GetFieldName(fieldsType, nameof(ErrorMessageViewModel.Message)) ?? nameof(ErrorMessageViewModel.Message));
			output.AddLine();

			int idx = 1;
			foreach (ErrorMessage error in list)
			{
				output.Add(idx++);
				// Dates use a fixed pattern, whatever the current culture is.
				output.Add(error.ErrorDate, "dd.MM.yyyy HH:mm:ss");
				output.Add(ErrorMessageViewModel.GetErrorTypeName(error.ErrorType));
				output.Add((int) error.ErrorCode);
				// The message text is looked up from the error type and code rather than read from
				// the stored row.
				output.Add(Messages.GetMessage((ushort) error.ErrorType, error.ErrorCode));
				output.AddLine();
			}

			return output.ToString();
		}

		[HttpGet]
		public ActionResult ExportErrorsToCsv (
			DateTime? dateTimeFrom,
			DateTime? dateTimeTo)
		{
			if (!dateTimeFrom.HasValue)
			{
				dateTimeFrom = DateTime.Now.AddYears(-1).Date;
			}
			if (!dateTimeTo.HasValue)
			{
				dateTimeTo = DateTime.Now;
			}

			string csv = GetCsvErrorList(dateTimeFrom.Value, dateTimeTo.Value);
			// The CSV is built as a .NET string and passed through Utf8ToWin1251 before being
			// sent. The file name has a two-digit year.
			return File(Utf8ToWin1251(csv), "text/csv", $"Errors-{DateTime.Now:yy-MM-dd}.csv");
		}


		[HttpGet]
		public ActionResult Intervention (
			DateTime? dateTimeFrom,
			DateTime? dateTimeTo,
			InterventionCode? interventionCode,
			int? page)
		{
			if (!dateTimeFrom.HasValue)
			{
				dateTimeFrom = DateTime.Now.AddYears(-1).Date;
			}
			if (!dateTimeTo.HasValue)
			{
				dateTimeTo = DateTime.Now;
			}
			if (!interventionCode.HasValue)
			{
				// InterventionCode.None is passed on as the filter value when none is given.
				interventionCode = InterventionCode.None;
			}

			Page<Intervention> list = DbService.Intervention.SelectInterventionsPage(
				dateTimeFrom.Value,
				dateTimeTo.Value,
				interventionCode.Value,
				page ?? 1,
				25);
			InterventionFilteredViewModel model = new InterventionFilteredViewModel
			{
				InterventionDateTimeRange = new InterventionDateTimeRangeViewModel(
					dateTimeFrom.Value,
					dateTimeTo.Value,
					interventionCode.Value),
				Intervention = new Page<InterventionViewModel>
				{
					CurrentPage = list.CurrentPage,
					ItemsPerPage = list.ItemsPerPage,
					TotalItems = list.TotalItems,
					TotalPages = list.TotalPages,
					Items = list.Items.ConvertAll(x => new InterventionViewModel(x)),
				},
			};

			ViewBag.DateTimeFrom = model.InterventionDateTimeRange.DateTimeFrom;
			ViewBag.DateTimeTo = model.InterventionDateTimeRange.DateTimeTo;
			ViewBag.InterventionCode = model.InterventionDateTimeRange.InterventionCode;

			return View(model);
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult Intervention (InterventionFilteredViewModel collection)
		{
			if (ModelState.IsValid)
			{
				return RedirectToAction(
					nameof(Intervention),
					new
					{
						collection.InterventionDateTimeRange.DateTimeFrom,
						collection.InterventionDateTimeRange.DateTimeTo,
						collection.InterventionDateTimeRange.InterventionCode,
						page = 1,
					});
			}

			return View(collection);
		}

		[HttpGet]
		public ActionResult InterventionDetails (Guid id, bool export = false)
		{
			Intervention result = DbService.Intervention.SelectIntervention(id);
			// The view model is created only for a stored intervention, so a null from
			// SelectIntervention leaves the model null for the check below.
			InterventionViewModel model = result == null ? null : new InterventionViewModel(result);

			if (model == null)
			{
				return RedirectToAction(nameof(Intervention));
			}

			if (export)
			{
				// The flag is set before the view is rendered to a string, so the template can
				// tell export apart from on-screen display.
				ViewBag.PDF = true;
				string htmlString = RenderRazorViewToString("~/Views/Archive/InterventionDetails.cshtml", model);

				// instantiate a html to pdf converter object
				SelectPdf.HtmlToPdf converter = new SelectPdf.HtmlToPdf();

				converter.Options.CssMediaType = SelectPdf.HtmlToPdfCssMediaType.Print;
				converter.Options.MarginTop = 10;
				converter.Options.MarginBottom = 10;
				converter.Options.MarginLeft = 10;
				converter.Options.MarginRight = 10;
				converter.Options.AutoFitWidth = SelectPdf.HtmlToPdfPageFitMode.AutoFit;
				converter.Options.PdfPageSize = SelectPdf.PdfPageSize.A4;

				// Relative links in the rendered HTML, such as stylesheets and images, resolve
				// against this site's root.
				string baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

				// The quoted parts are literal text, so the trailing Z is only a character added
				// to the name and no conversion to UTC is done here.
				string pdfFilename = $"InterventionDetails_{model.InterventionDate:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}_{model.InterventionCode}.pdf";

				SelectPdf.PdfDocument document = converter.ConvertHtmlString(htmlString, baseUrl);
				byte[] output = document.Save();

				return File(output, "application/pdf", pdfFilename);
			}

			ViewBag.PDF = false;
			return View(model);
		}

		private string GetCsvInterventionList (DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode)
		{
			// Rows are turned into view models first because the CSV columns use their display
			// strings.
			List<InterventionViewModel> list = DbService.Intervention.SelectInterventions(dateTimeFrom, dateTimeTo, interventionCode).ConvertAll(x => new InterventionViewModel(x));
			CultureInfo cultureInfo = CultureHelper.GetCurrentCultureInfo();
			Csv output = new Csv(cultureInfo, ";");
			Type fieldsType = typeof(InterventionViewModel);

			output.Add("#");
			output.Add(GetFieldName(fieldsType, nameof(InterventionViewModel.InterventionDate)) ?? nameof(InterventionViewModel.InterventionDate));
			output.Add(GetFieldName(fieldsType, nameof(InterventionViewModel.InterventionCodeName)) ?? nameof(InterventionViewModel.InterventionCodeName));
			output.Add(GetFieldName(fieldsType, nameof(InterventionViewModel.OldValueString)) ?? nameof(InterventionViewModel.OldValueString));
			output.Add(GetFieldName(fieldsType, nameof(InterventionViewModel.NewValueString)) ?? nameof(InterventionViewModel.NewValueString));
			output.Add(GetFieldName(fieldsType, nameof(InterventionViewModel.UserName)) ?? nameof(InterventionViewModel.UserName));
			output.AddLine();

			int idx = 1;
			foreach (InterventionViewModel intervention in list)
			{
				output.Add(idx++);
				output.Add(intervention.InterventionDate, "dd.MM.yyyy HH:mm:ss");
				output.Add(intervention.InterventionCodeName);
				output.Add(intervention.OldValueString);
				output.Add(intervention.NewValueString);
				output.Add(intervention.UserName);
				output.AddLine();
			}

			return output.ToString();
		}

		[HttpGet]
		public ActionResult ExportInterventionsToCsv (
			DateTime? dateTimeFrom,
			DateTime? dateTimeTo,
			InterventionCode? interventionCode)
		{
			if (!dateTimeFrom.HasValue)
			{
				dateTimeFrom = DateTime.Now.AddYears(-1).Date;
			}
			if (!dateTimeTo.HasValue)
			{
				dateTimeTo = DateTime.Now;
			}
			if (!interventionCode.HasValue)
			{
				interventionCode = InterventionCode.None;
			}

			string csv = GetCsvInterventionList(dateTimeFrom.Value, dateTimeTo.Value, interventionCode.Value);
			// Uses the same encoding step and file-name pattern as the error export, with the
			// intervention filter defaulted the same way as on the paged screen.
			return File(Utf8ToWin1251(csv), "text/csv", $"Interventions-{DateTime.Now:yy-MM-dd}.csv");
		}
	}
}
