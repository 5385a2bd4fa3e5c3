/*
 * Serves the analysis pages of the web console and exports them as views, CSV files and PDF
 * reports: chromatogram lists and single analyses, calibrations and calibration controls, averaged
 * chromatograms, Shewhart charts, trends and control runs. Each list page defaults any missing
 * filters, reads one page of 25 rows through DbService, copies the paging fields into a Page of
 * view models and puts the filters into ViewBag. Each filter form posts back and redirects to the
 * matching GET with the filters in the query string. Details, Middle, Shewhart, Trends and control
 * pages can render their own Razor view to an HTML string and convert it to an A4 PDF. The CSV
 * builders drop grouped components and unselected properties, line up rows into columns, round
 * values by the configured digit rules and return text that is passed through Utf8ToWin1251 before
 * download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Global.Helpers;
using Veltatec.WebConsole.Resources;
using MvcFlash.Core.Extensions;
using NPoco;
using SelectPdf;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Controller for the analysis area; it relies on BaseController for DbService, Options, the
    /// name lookups (ComponentNames, FlowNames, PropertyNames, UnitNames), the property arrays used
    /// for rounding, GetFieldName, RenderRazorViewToString and Utf8ToWin1251. Most actions allow
    /// anonymous access; the two calibration state changes do not.
    /// </summary>
    public class AnalyzesController : BaseController
    {
        /// <summary>
        /// Property NameIds removed from the chromatogram CSV, the averaged view and the averaged
        /// CSV, before the remaining properties are matched against Options.Properties. Being
        /// static and read-only, the list is shared by all requests and never changes at run time.
        /// </summary>
        private static readonly List<string> _excludeProperties = new List<string>
        {
            "Gost313692008IsMethaneByDifference",
            "Gost313692008BurnoutTemperature",
            "Gost313692008MeasureTemperature",
            "Gost313692008AtmosphericPressure",
            "Gost313692021IsMethaneByDifference",
            "Gost313692021BurnoutTemperature",
            "Gost313692021MeasureTemperature",
            "Gost313692021AtmosphericPressure"
        };

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        public AnalyzesController(IDbService dbService) : base(dbService) { }

        #endregion

        #region Chromatogram

        /// <summary>
        /// Chromatogram list. Missing filters become: from the start of the day one month back, to
        /// the current moment, flow 0; page falls back to 1 and the page size is fixed at 25.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Index(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, int? page)
        {
            // Date() cuts the time, so the range starts at midnight; e.g. a request at 14:37
            // starts at 00:00 of the same day one month earlier.
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = 0;
            }

            // The returned page holds database models; they are turned into view models below
            // while CurrentPage, ItemsPerPage, TotalItems and TotalPages are copied unchanged so
            // the pager shows the same numbers.
            var chromatogram = DbService.Chromatogram.SelectChromatogram(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, page ?? 1, 25);

            // Empty strings are passed for the two text arguments of the view model, as the list
            // does not print report texts.
            var viewModel = new ChromatogramFilteredViewModel
            {
                DateTimeRange = new DateTimeRangeViewModel(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, FlowNames),

                Chromatogram = new Page<ChromatogramViewModel>()
                {
                    CurrentPage = chromatogram.CurrentPage,
                    ItemsPerPage = chromatogram.ItemsPerPage,
                    TotalItems = chromatogram.TotalItems,
                    TotalPages = chromatogram.TotalPages,
                    Items = chromatogram.Items.ConvertAll(
                        x => new ChromatogramViewModel(x, ComponentNames, FlowNames, "", "")
                    )
                }
            };

            // The filter values are echoed into ViewBag so the view can keep them in paging and
            // export links.
            ViewBag.DateTimeFrom = viewModel.DateTimeRange.DateTimeFrom;
            ViewBag.DateTimeTo = viewModel.DateTimeRange.DateTimeTo;
            ViewBag.FlowNumber = viewModel.DateTimeRange.FlowNumber;

            return View(viewModel);
        }

        /// <summary>
        /// Post-redirect-get for the filter form: a valid form turns into a GET with the filters in
        /// the query string and the page reset to 1.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Index(ChromatogramFilteredViewModel collection)
        {
            // FlowNamesInstance is set before the validity check so that the re-shown form on
            // failure still has the flow names to list.
            collection.DateTimeRange.FlowNamesInstance = FlowNames;

            if (ModelState.IsValid)
            {
                return RedirectToAction("Index", new { dateTimeFrom = collection.DateTimeRange.DateTimeFrom, dateTimeTo = collection.DateTimeRange.DateTimeTo, flow = collection.DateTimeRange.FlowNumber, page = 1 });
            }

            // On invalid input the posted model is shown again without any chromatogram data
            // loaded.
            return View(collection);
        }

        /// <summary>
        /// CSV download of chromatograms with their peaks and properties. The default range here is
        /// one year back rather than one month; area, height and time add optional per-peak
        /// columns.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult ExportChromatogramToCsv(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, bool area = false, bool height = false, bool time = false)
        {
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddYears(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = 0;
            }

            // The CSV text goes through Utf8ToWin1251 before being sent; the file name carries the
            // current date as yy-MM-dd.
            return File(Utf8ToWin1251(GetCsvChromatogramList(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, area, height, time)), "text/csv", $"List-{DateTime.Now:yy-MM-dd}.csv");
        }

        /// <summary>
        /// Turns several columns of keyed items into aligned columns with one slot per distinct
        /// key, sorted by key; keys absent from a column get default(TValue), which is null for the
        /// property classes used here. Example: columns [{B,A}, {C}] give uniquePk [A,B,C] and rows
        /// [A,B,null] and [null,null,C]. The sorted keys are returned through uniquePk for use as
        /// headers.
        /// </summary>
        private IList<IEnumerable<TValue>> OrderDoubleListByPk<TKey, TValue>(IEnumerable<IEnumerable<TValue>> data, Func<TValue, TKey> getPkFunc, out List<TKey> uniquePk)
        {
            var dict = new List<Dictionary<TKey, TValue>>();
            uniquePk = new List<TKey>();


            foreach (var column in data)
            {
                var valueByPk = new Dictionary<TKey, TValue>();

                foreach (var t in column)
                {
                    var nameId = getPkFunc(t);

                    // The indexer overwrites, so if one column holds the same key twice the later
                    // item wins and no exception is thrown.
                    valueByPk[nameId] = t;

                    // List.Contains makes this check linear, so the whole pass grows with keys
                    // times items; the order of first sight is discarded by the sort below anyway.
                    if (!uniquePk.Contains(nameId))
                    {
                        uniquePk.Add(nameId);
                    }
                }

                dict.Add(valueByPk);
            }


            // Default ordering of TKey; for string NameIds this is the culture-aware string sort.
            uniquePk = uniquePk.OrderBy(x => x).ToList();

            var i1 = new List<IEnumerable<TValue>>();

            foreach (var column in dict)
            {
                foreach (var nameId in uniquePk)
                {
                    // Fills the gaps so every column ends up with exactly uniquePk.Count entries;
                    // this mutates the dictionaries built above, which are not used elsewhere.
                    if (!column.ContainsKey(nameId))
                    {
                        column[nameId] = default(TValue);
                    }
                }

                // Sorting each filled dictionary by key gives the same order as uniquePk, so value
                // index k in every column matches header k. The Select is lazy and is enumerated
                // when the CSV rows are written.
                i1.Add(column.OrderBy(x => x.Key).Select(x => x.Value));
            }

            return i1;
        }

        /// <summary>
        /// Builds the chromatogram CSV: a header row, one row per chromatogram and a footnote line.
        /// Peaks are taken in the order each chromatogram lists them, while properties are aligned
        /// across chromatograms by NameId through OrderDoubleListByPk.
        /// </summary>
        private string GetCsvChromatogramList(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, bool area = false, bool height = false, bool time = false)
        {
            // Reads chromatograms in the range for the flow, with 1000 passed as the last argument
            // of the query.
            var chromatograms = DbService.Chromatogram.SelectChromatogramWithPeaks(dateTimeFrom, dateTimeTo, flow, 1000).ToList();

            // With grouped components hidden, peaks whose NameId is in a component group of this
            // flow are removed before headers and values are built, so both stay in step.
            if (Options.HideGroupedComponents)
            {
                var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(flow);

                foreach (var chromatogram in chromatograms)
                {
                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                }
            }

            foreach (var chromatogram in chromatograms)
            {
                // Properties are first stripped of the names in _excludeProperties and then kept
                // only if listed in Options.Properties.
                chromatogram.Properties = chromatogram.Properties.Where(x => !_excludeProperties.Contains(x.NameId)).Where(x => Options.Properties.Contains(x.NameId)).ToList();
            }

            var calcOptions = DbService.Option.SelectCalcOptions();

            var csv = new Csv(CultureHelper.GetCurrentCultureInfo(), ";");

            // Captured after the filters above, so each entry holds the filtered peak list of the
            // chromatogram at the same index.
            var peaks_by_col = chromatograms.Select(x => x.Peaks).ToList();

            List<string> peak_headers;

            if (chromatograms.Count > 0)
            {
                // Peak headers come from the first chromatogram only. A header gets the "<– "
                // prefix when groups are shown and the peak belongs to a component group, and a
                // trailing "*" when an external component with the same NameId exists for this
                // flow or for any flow (FlowNumber below 0). With no chromatograms the header list
                // is empty and only the fixed columns appear.
                peak_headers = chromatograms[0].Peaks.Select(x => ((!Options.HideGroupedComponents && x.ComponentGroupId != Guid.Empty) ? "<– " : "") + ComponentNames.GetName(x.NameId) + ((calcOptions.ExternalComponents.Find(y => (y.FlowNumber < 0 || y.FlowNumber == x.FlowNumber) && y.NameId == x.NameId) != null) ? ("*") : (""))).ToList();
            }
            else
            {
                peak_headers = new List<string>();
            }

            // Yields one aligned property column per chromatogram and the sorted property NameIds
            // used for the header row.
            var props_by_col = OrderDoubleListByPk(chromatograms.Select(x => x.Properties), x => x.NameId, out var property_headers);

            var chromatogramType = typeof(ChromatogramViewModel);

            // Headers

            csv.Add("#");
            // GetFieldName looks up the display name of a view model member; when it yields null
            // the raw member name is written instead.
            csv.Add(GetFieldName(chromatogramType, "AssayDate") ?? "AssayDate");
            csv.Add(GetFieldName(chromatogramType, "FlowNumber") ?? "FlowNumber");

            var peakType = typeof(PeakViewModel);

            var peakAreaFieldName = GetFieldName(peakType, "Area") ?? "Area";
            var peakHeightFieldName = GetFieldName(peakType, "Height") ?? "Height";
            var peakTimeFieldName = GetFieldName(peakType, "Time") ?? "Time";
            var peakUnitFieldName = GetFieldName(peakType, "Unit") ?? "Unit";

            // Each peak takes a concentration column headed by its name, a unit column, then area,
            // height and time columns only when requested; the value loop below writes cells in
            // the same order.
            foreach (var peakHeader in peak_headers)
            {
                csv.Add(peakHeader);

                csv.Add(peakUnitFieldName);

                if (area)
                {
                    csv.Add(peakAreaFieldName);
                }

                if (height)
                {
                    csv.Add(peakHeightFieldName);
                }

                if (time)
                {
                    csv.Add(peakTimeFieldName);
                }
            }

            // Property headers use the display name from PropertyNames in the sorted order
            // produced by OrderDoubleListByPk.
            foreach (var propertyHeader in property_headers)
            {
                csv.Add(PropertyNames.GetName(propertyHeader));
            }

            csv.AddLine();

            // Values

            foreach (var (chromatogram, j) in chromatograms.Select((x, i) => (x, i)))
            {
                // The "#" column is a 1-based row counter, so the first chromatogram is row 1.
                csv.Add(j + 1);
                csv.Add(chromatogram.AssayDate, "dd.MM.yyyy HH:mm:ss");
                csv.Add(FlowNames.GetName(chromatogram.FlowNumber));


                // peaks_by_col[j] belongs to the same chromatogram j as the row being written.
                foreach (var peak in peaks_by_col[j])
                {
                    // A null peak still writes a zero concentration, an empty unit and a zero for
                    // each optional column, so later cells keep their column positions.
                    if (peak == null)
                    {
                        csv.Add(0);
                        csv.Add("");

                        if (area)
                        {
                            csv.Add(0);
                        }

                        if (height)
                        {
                            csv.Add(0);
                        }

                        if (time)
                        {
                            csv.Add(0);
                        }
                    }
                    else
                    {
                        // Rounding by uncertainty applies only when the option is on and the
                        // uncertainty is positive; RoundHelpers.RoundSign then supplies both the
                        // rounded value and the digit count passed to the CSV writer.
                        if (Options.RoundGOST && peak.UConcentration > 0)
                        {
                            RoundHelpers.RoundSign(peak.Concentration, peak.UConcentration, out var concentration, out var numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                        else
                        {
                            // Fallback rounding to the fixed Options.NumberOfDigits; e.g. with 4
                            // digits a concentration of 1.234567 becomes 1.2346. Math.Round uses
                            // banker's rounding on exact midpoints.
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.Concentration, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                        // The unit enum is turned into text and then mapped to its display name.
                        csv.Add(UnitNames.GetUnitName(peak.Unit.ToString()));

                        if (area)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.Area, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }

                        if (height)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.Height, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }

                        if (time)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.Time, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                    }
                }


                // Property cells follow the sorted header order; a property missing for this
                // chromatogram is written as 0.
                foreach (var property in props_by_col[j])
                {
                    if (property == null)
                    {
                        csv.Add(0);
                    }
                    else
                    {
                        // With the property rounding option on, the digit count depends on which
                        // array holds the NameId: 2 for CVWobbeProperties (49.876 becomes 49.88),
                        // 4 for DensityProperties (0.71836 becomes 0.7184), 0 for
                        // MethaneNumberProperties (87.6 becomes 88), and Options.NumberOfDigits
                        // for any other name.
                        if (Options.RoundPCPGOST)
                        {
                            // Array.IndexOf returns -1 when the name is absent, so each test is a
                            // membership check and the first matching array decides.
                            if (Array.IndexOf(CVWobbeProperties, property.NameId) >= 0)
                            {
                                const int numberOfDigits = 2;

                                var value = Math.Round(property.Value, numberOfDigits);

                                csv.Add(value, numberOfDigits);
                            }
                            else if (Array.IndexOf(DensityProperties, property.NameId) >= 0)
                            {
                                const int numberOfDigits = 4;

                                var value = Math.Round(property.Value, numberOfDigits);

                                csv.Add(value, numberOfDigits);
                            }
                            else if (Array.IndexOf(MethaneNumberProperties, property.NameId) >= 0)
                            {
                                const int numberOfDigits = 0;

                                var value = Math.Round(property.Value, numberOfDigits);

                                csv.Add(value, numberOfDigits);
                            }
                            else
                            {
                                var numberOfDigits = Options.NumberOfDigits;

                                var value = Math.Round(property.Value, numberOfDigits);

                                csv.Add(value, numberOfDigits);
                            }
                        }
                        else
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var value = Math.Round(property.Value, numberOfDigits);

                            csv.Add(value, numberOfDigits);
                        }
                    }
                }

                csv.AddLine();
            }

            // Footnote line explaining the "*" mark used in the peak headers.
            csv.Add($"* - {Resources.Resources.ExReportComment01}");

            csv.AddLine();

            var result = csv.ToString();

            return result;
        }

        /// <summary>
        /// Shows one chromatogram, or with export=true returns the same page as a PDF. An unknown
        /// id sends the user back to the list.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Details(Guid id, bool export = false)
        {
            var reportOptions = DbService.Option.SelectReportOptions();

            var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks(id);
            if (chromatogram == null)
            {
                return RedirectToAction("Index");
            }

            // Grouped components are removed for the flow of this chromatogram before the view
            // model is built, so the view never sees them.
            if (Options.HideGroupedComponents)
            {
                var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);

                chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
            }

            var viewModel = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames, reportOptions.Device, reportOptions.Footer);
            // Keeps only properties listed in Options.Properties and orders them by their position
            // in that list; e.g. list [X,Y] and properties [Y,Z,X] give [X,Y].
            viewModel.Properties = viewModel.Properties.Where(x => Options.Properties.Contains(x.NameId)).OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();

            // ViewBag.PDF must be set before rendering so the view can switch to its print layout
            // inside the HTML string.
            if (export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/Details.cshtml", viewModel);

                // SelectPdf converter: print CSS media, margins of 10 on every side, width fitted
                // to the page and A4 size.
                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                // The application root URL lets relative links in the HTML, such as stylesheets
                // and images, resolve during conversion.
                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                // The file name is built from the assay date in year-month-day and
                // hour_minute_second form followed by a literal Z.
                var fileDownloadName = $"Analysis_{viewModel.AssayDate:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                // Save() with no arguments returns the PDF bytes sent as the download.
                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(viewModel);
        }

        #endregion

        #region Calibration

        /// <summary>
        /// Calibration list. Missing flow and the three yes/no filters default to -1, unlike the
        /// chromatogram list where flow defaults to 0; the values are passed to SelectCalibration
        /// as they are.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Calibration(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, int? isInitial, int? isOk, int? isActive, int? page)
        {
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = -1;
            }
            if (!isInitial.HasValue)
            {
                isInitial = -1;
            }
            if (!isOk.HasValue)
            {
                isOk = -1;
            }
            if (!isActive.HasValue)
            {
                isActive = -1;
            }

            // The variable is named chromatogram but holds a page of calibrations.
            var chromatogram = DbService.Calibration.SelectCalibration(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isInitial.Value, isOk.Value, isActive.Value, page ?? 1, 25);

            // List rows get empty mixture and chromatogram lists; those are only filled on the
            // details page.
            var viewModel = new CalibrationFilteredViewModel
            {
                CalibrationDateTimeRange = new CalibrationDateTimeRangeViewModel(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isInitial.Value, isOk.Value, isActive.Value, FlowNames),

                Calibration = new Page<CalibrationViewModel>()
                {
                    CurrentPage = chromatogram.CurrentPage,
                    ItemsPerPage = chromatogram.ItemsPerPage,
                    TotalItems = chromatogram.TotalItems,
                    TotalPages = chromatogram.TotalPages,
                    Items = chromatogram.Items.ConvertAll(
                        x => new CalibrationViewModel(x, new List<Pair<Guid, string>>(), new List<Pair<ChromatogramViewModel, string>>(), ComponentNames, FlowNames, "", "")
                    )
                }
            };

            // All six filters go to ViewBag so paging and export links can repeat them.
            ViewBag.DateTimeFrom = viewModel.CalibrationDateTimeRange.DateTimeFrom;
            ViewBag.DateTimeTo = viewModel.CalibrationDateTimeRange.DateTimeTo;
            ViewBag.FlowNumber = viewModel.CalibrationDateTimeRange.FlowNumber;
            ViewBag.IsInitial = viewModel.CalibrationDateTimeRange.IsInitial;
            ViewBag.IsOk = viewModel.CalibrationDateTimeRange.IsOk;
            ViewBag.IsActive = viewModel.CalibrationDateTimeRange.IsActive;

            return View(viewModel);
        }

        /// <summary>
        /// Filter form post; on success it redirects to the GET action with every filter and page
        /// 1, otherwise the form is shown again.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Calibration(CalibrationFilteredViewModel collection)
        {
            collection.CalibrationDateTimeRange.FlowNamesInstance = FlowNames;

            if (ModelState.IsValid)
            {
                return RedirectToAction("Calibration", routeValues: new { dateTimeFrom = collection.CalibrationDateTimeRange.DateTimeFrom, dateTimeTo = collection.CalibrationDateTimeRange.DateTimeTo, flow = collection.CalibrationDateTimeRange.FlowNumber, isInitial = collection.CalibrationDateTimeRange.IsInitial, isOk = collection.CalibrationDateTimeRange.IsOk, isActive = collection.CalibrationDateTimeRange.IsActive, page = 1 });
            }

            return View(collection);
        }

        /// <summary>
        /// Builds the calibration CSV: a header row and one row per calibration with number, date,
        /// flow name, the three flags as localized yes/no words and the formula name.
        /// </summary>
        private string GetCsvCalibrationList(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, int isInitial, int isOk, int isActive)
        {
            var mixtures = new List<Pair<Guid, string>>();
            var chromatograms = new List<Pair<ChromatogramViewModel, string>>();

            // The same empty mixture and chromatogram lists are shared by every view model created
            // here, since the CSV uses neither.
            var calibrationViewModelList = DbService.Calibration.SelectCalibrations(dateTimeFrom, dateTimeTo, flow, isInitial, isOk, isActive).ConvertAll(x => new CalibrationViewModel(x, mixtures, chromatograms, ComponentNames, FlowNames, "", ""));

            var csv = new Csv(CultureHelper.GetCurrentCultureInfo(), ";");

            // Localized words written for true and false flag values.
            var textYes = Resources.Resources.VmCalibrationDateTimeRangeYes;
            var textNo = Resources.Resources.VmCalibrationDateTimeRangeNo;

            var calibrationViewModelType = typeof(CalibrationViewModel);

            // Заголовок

            csv.Add("#");
            csv.Add(GetFieldName(calibrationViewModelType, "Created") ?? "Created");
            csv.Add(GetFieldName(calibrationViewModelType, "FlowNumber") ?? "FlowNumber");
            csv.Add(GetFieldName(calibrationViewModelType, "IsInitial") ?? "IsInitial");
            csv.Add(GetFieldName(calibrationViewModelType, "IsOk") ?? "IsOk");
            csv.Add(GetFieldName(calibrationViewModelType, "IsActive") ?? "IsActive");
            csv.Add(GetFieldName(calibrationViewModelType, "FormulaName") ?? "FormulaName");

            csv.AddLine();

            // Значения

            var i = 1;

            // The counter starts at 1 and grows by one per row.
            foreach (var calibration in calibrationViewModelList)
            {
                csv.Add(i++);
                csv.Add(calibration.Created, "dd.MM.yyyy HH:mm:ss");
                csv.Add(calibration.FlowName);
                csv.Add(calibration.IsInitial ? textYes : textNo);
                csv.Add(calibration.IsOk ? textYes : textNo);
                csv.Add(calibration.IsActive ? textYes : textNo);
                csv.Add(calibration.FormulaName);

                csv.AddLine();
            }

            var result = csv.ToString();

            return result;
        }

        /// <summary>
        /// CSV download of calibrations; defaults match the list page except that the range starts
        /// one year back.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult ExportCalibrationsToCsv(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, int? isInitial, int? isOk, int? isActive)
        {
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddYears(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = -1;
            }
            if (!isInitial.HasValue)
            {
                isInitial = -1;
            }
            if (!isOk.HasValue)
            {
                isOk = -1;
            }
            if (!isActive.HasValue)
            {
                isActive = -1;
            }

            // The file is named with the current date as yy-MM-dd.
            return File(Utf8ToWin1251(GetCsvCalibrationList(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isInitial.Value, isOk.Value, isActive.Value)), "text/csv", $"Calibrations-{DateTime.Now:yy-MM-dd}.csv");
        }

        /// <summary>
        /// Calibration details with the mixtures and chromatograms that fed it; export=true returns
        /// a PDF. Chromatograms are labelled "n – [mixture] – date", with n restarting at 1 for
        /// each mixture and growing only when a chromatogram view model was built.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult CalibrationDetails(Guid id, bool export = false)
        {
            var reportOptions = DbService.Option.SelectReportOptions();

            // May return null; in that case the lists stay empty and the null is handed on to
            // CalibrationViewModel.Init.
            var calibration = DbService.Calibration.SelectCalibrationById(id);

            var mixtures = new List<Pair<Guid, string>>();
            var chromatograms = new List<Pair<ChromatogramViewModel, string>>();

            if (calibration != null)
            {
                // The per-coefficient path is taken only when there is at least one coefficient
                // and every coefficient carries its own mixture chromatograms; otherwise the
                // calibration-level list is used.
                if (calibration.Coefficients.Count > 0 && calibration.Coefficients.All(x => x.MixtureChromatograms != null))
                {
                    // Maps mixture id to a list of (chromatogram id, NameIds of the coefficients
                    // that used it). Example: coefficient A used mixture M with chromatograms c1
                    // and c2, coefficient B used M with c2; the result is M → [(c1,[A]),
                    // (c2,[A,B])].
                    var newmixtures = new Dictionary<Guid, List<Pair<Guid, List<string>>>>();

                    foreach (var coefficient in calibration.Coefficients)
                    {
                        foreach (var mp in coefficient.MixtureChromatograms)
                        {
                            // mp.First is the mixture id and mp.Second its chromatogram ids.
                            if (newmixtures.ContainsKey(mp.First))
                            {
                                foreach (var chrm in mp.Second)
                                {
                                    // FindIndex is a linear search; a chromatogram already listed
                                    // for this mixture just gains the current coefficient name.
                                    var index = newmixtures[mp.First].FindIndex(x => x.First == chrm);
                                    if (index >= 0)
                                    {
                                        newmixtures[mp.First][index].Second.Add(coefficient.NameId);
                                    }
                                    else
                                    {
                                        newmixtures[mp.First].Add(new Pair<Guid, List<string>>(chrm, new List<string>() { coefficient.NameId }));
                                    }
                                }
                            }
                            else
                            {
                                // First sight of a mixture starts a new list with each
                                // chromatogram tied to the current coefficient.
                                newmixtures[mp.First] = new List<Pair<Guid, List<string>>>();
                                foreach (var chrm in mp.Second)
                                {
                                    newmixtures[mp.First].Add(new Pair<Guid, List<string>>(chrm, new List<string>() { coefficient.NameId }));
                                }
                            }
                        }
                    }
                    // Mixtures that can no longer be loaded are skipped together with their
                    // chromatograms.
                    foreach (var kvp in newmixtures)
                    {
                        var mixture = DbService.Mixture.SelectMixtureById(kvp.Key);

                        if (mixture != null)
                        {
                            mixtures.Add(new Pair<Guid, string>(mixture.Id, mixture.Name));

                            // Numbering restarts at 1 for every mixture.
                            var i = 1;
                            foreach (var chrmp in kvp.Value)
                            {
                                var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks(chrmp.First);
                                if (chromatogram != null)
                                {
                                    // Only peaks of components whose coefficients used this
                                    // chromatogram are kept; with the map above, c1 keeps A's peak
                                    // and c2 keeps both A and B.
                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => chrmp.Second.Contains(x.NameId)).ToList();
                                }
                                // Grouped components are then removed for the chromatogram's own
                                // flow; the null check guards the case where the chromatogram was
                                // not found.
                                if (chromatogram != null && Options.HideGroupedComponents)
                                {
                                    var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);

                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                                }
                                // Init receives the chromatogram even when it was not found; only
                                // a non-null result is added, and only then does the counter
                                // advance.
                                var chrm = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames, "", "");
                                if (chrm != null)
                                {
                                    chromatograms.Add(new Pair<ChromatogramViewModel, string>(chrm, $"{i++} – [{mixture.Name}] – {chrm.AssayDate}"));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Fallback for calibrations without per-coefficient data: every chromatogram
                    // of every mixture is shown with all of its peaks except grouped ones.
                    foreach (var mp in calibration.MixtureChromatograms)
                    {
                        var mixture = DbService.Mixture.SelectMixtureById(mp.First);
                        if (mixture != null)
                        {
                            mixtures.Add(new Pair<Guid, string>(mixture.Id, mixture.Name));
                            var i = 1;
                            foreach (var chrm in mp.Second)
                            {
                                var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks(chrm);
                                if (chromatogram != null && Options.HideGroupedComponents)
                                {
                                    var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);

                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                                }
                                var c = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames, "", "");
                                if (c != null)
                                {
                                    chromatograms.Add(new Pair<ChromatogramViewModel, string>(c, $"{i++} – [{mixture.Name}] – {c.AssayDate}"));
                                }
                            }
                        }
                    }
                }
            }

            // Report device and footer texts are only passed for the details view, which can be
            // printed.
            var viewModel = CalibrationViewModel.Init(calibration, mixtures, chromatograms, ComponentNames, FlowNames, reportOptions.Device, reportOptions.Footer);

            // No view model means there is nothing to show, so the user returns to the calibration
            // list.
            if (viewModel == null)
            {
                return RedirectToAction("Calibration");
            }

            // Same PDF path as the chromatogram details, using the calibration view and the
            // creation time in the file name.
            if (export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/CalibrationDetails.cshtml", viewModel);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                var fileDownloadName = $"Calibration_{viewModel.Created:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(viewModel);
        }

        /// <summary>
        /// Делает выбранную калибровку начальной в потоке с номером flow.
        /// </summary>
        /// <param name="id">идентификатор калибровки</param>
        /// <param name="flow">номер потока</param>
        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult CalibrationSetAsInitial(Guid id, int flow)
        {
            // With global calibration the flow number is replaced by -1 before the calibration is
            // marked initial; then the details page is shown again.
            var calcOptions = DbService.Option.SelectCalcOptions();

            DbService.Calibration.SetInitialCalibration(id, calcOptions.IsGlobalCalibration ? -1 : flow);

            return RedirectToAction("CalibrationDetails", new { id });
        }

        /// <summary>
        /// Делает выбранную калибровку активной в потоке с номером flow.
        /// </summary>
        /// <param name="id">идентификатор калибровки</param>
        /// <param name="flow">номер потока</param>
        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult CalibrationSetAsActive(Guid id, int flow)
        {
            // Activation happens only when manual activation is enabled; otherwise the request
            // just redirects without any change.
            if (Options.EnableManualCalibrationActivation)
            {
                var calcOptions = DbService.Option.SelectCalcOptions();

                DbService.Calibration.SetActiveCalibration(id, calcOptions.IsGlobalCalibration ? -1 : flow);
            }

            return RedirectToAction("CalibrationDetails", new { id });
        }

        #endregion

        #region CalibrationControl

        /// <summary>
        /// Calibration control list; flow and isOk default to -1, the range to the last month and
        /// the page size to 25.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult CalibrationControl(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, int? isOk, int? page)
        {
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = -1;
            }
            if (!isOk.HasValue)
            {
                isOk = -1;
            }

            // The variable named chromatogram holds a page of calibration controls.
            var chromatogram = DbService.Calibration.SelectCalibrationControl(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isOk.Value, page ?? 1, 25);

            var viewModel = new CalibrationControlFilteredViewModel
            {
                CalibrationControlDateTimeRange = new CalibrationControlDateTimeRangeViewModel(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isOk.Value, FlowNames),

                CalibrationControl = new Page<CalibrationControlViewModel>()
                {
                    CurrentPage = chromatogram.CurrentPage,
                    ItemsPerPage = chromatogram.ItemsPerPage,
                    TotalItems = chromatogram.TotalItems,
                    TotalPages = chromatogram.TotalPages,
                    Items = chromatogram.Items.ConvertAll(
                        x => new CalibrationControlViewModel(x, new List<Pair<Guid, string>>(), new List<Pair<ChromatogramViewModel, string>>(), ComponentNames, FlowNames, "", "")
                    )
                }
            };

            ViewBag.DateTimeFrom = viewModel.CalibrationControlDateTimeRange.DateTimeFrom;
            ViewBag.DateTimeTo = viewModel.CalibrationControlDateTimeRange.DateTimeTo;
            ViewBag.FlowNumber = viewModel.CalibrationControlDateTimeRange.FlowNumber;
            ViewBag.IsOk = viewModel.CalibrationControlDateTimeRange.IsOk;

            return View(viewModel);
        }

        /// <summary>
        /// Filter form post that redirects to the GET action with the four filters and page 1 when
        /// valid.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult CalibrationControl(CalibrationControlFilteredViewModel collection)
        {
            collection.CalibrationControlDateTimeRange.FlowNamesInstance = FlowNames;

            if (ModelState.IsValid)
            {
                return RedirectToAction("CalibrationControl", routeValues: new { dateTimeFrom = collection.CalibrationControlDateTimeRange.DateTimeFrom, dateTimeTo = collection.CalibrationControlDateTimeRange.DateTimeTo, flow = collection.CalibrationControlDateTimeRange.FlowNumber, isOk = collection.CalibrationControlDateTimeRange.IsOk, page = 1 });
            }

            return View(collection);
        }

        /// <summary>
        /// Builds the calibration control CSV with number, creation date, flow name, localized
        /// yes/no for the result, the calibration date and the formula name.
        /// </summary>
        private string GetCsvCalibrationControlList(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, int isOk)
        {
            var mixtures = new List<Pair<Guid, string>>();
            var chromatograms = new List<Pair<ChromatogramViewModel, string>>();

            // The shared empty lists are enough here because the CSV shows no mixtures or
            // chromatograms.
            var calibrationControlViewModelList = DbService.Calibration.SelectCalibrationControls(dateTimeFrom, dateTimeTo, flow, isOk).ConvertAll(x => new CalibrationControlViewModel(x, mixtures, chromatograms, ComponentNames, FlowNames, "", ""));

            var csv = new Csv(CultureHelper.GetCurrentCultureInfo(), ";");

            var textYes = Resources.Resources.VmCalibrationDateTimeRangeYes;
            var textNo = Resources.Resources.VmCalibrationDateTimeRangeNo;

            var calibrationControlViewModelType = typeof(CalibrationControlViewModel);

            // Заголовок
            csv.Add("#");
            csv.Add(GetFieldName(calibrationControlViewModelType, "Created") ?? "Created");
            csv.Add(GetFieldName(calibrationControlViewModelType, "FlowNumber") ?? "FlowNumber");
            csv.Add(GetFieldName(calibrationControlViewModelType, "IsOk") ?? "IsOk");
            csv.Add(GetFieldName(calibrationControlViewModelType, "CalibrationDate") ?? "CalibrationDate");
            csv.Add(GetFieldName(calibrationControlViewModelType, "FormulaName") ?? "FormulaName");

            csv.AddLine();

            // Значения
            var i = 1;

            foreach (var calibrationControl in calibrationControlViewModelList)
            {
                csv.Add(i++);
                csv.Add(calibrationControl.Created, "dd.MM.yyyy HH:mm:ss");
                csv.Add(calibrationControl.FlowName);
                csv.Add(calibrationControl.IsOk ? textYes : textNo);
                csv.Add(calibrationControl.CalibrationDate, "dd.MM.yyyy HH:mm:ss");
                csv.Add(calibrationControl.FormulaName);

                csv.AddLine();
            }

            var result = csv.ToString();

            return result;
        }

        /// <summary>
        /// CSV download of calibration controls; the default range is one year back.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult ExportCalibrationControlsToCsv(DateTime? dateTimeFrom, DateTime? dateTimeTo, int? flow, int? isOk)
        {
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddYears(-1).Date;
            }

            if (!dateTimeTo.HasValue)
            {
                dateTimeTo = DateTime.Now;
            }

            if (!flow.HasValue)
            {
                flow = -1;
            }
            if (!isOk.HasValue)
            {
                isOk = -1;
            }

            return File(Utf8ToWin1251(GetCsvCalibrationControlList(dateTimeFrom.Value, dateTimeTo.Value, flow.Value, isOk.Value)), "text/csv", $"CalibrationControls-{DateTime.Now:yy-MM-dd}.csv");
        }

        /// <summary>
        /// Calibration control details built the same way as CalibrationDetails, but from
        /// ControlCoefficients.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult CalibrationControlDetails(Guid id, bool export = false)
        {
            var reportOptions = DbService.Option.SelectReportOptions();

            var calibration = DbService.Calibration.SelectCalibrationControlById(id);

            var mixtures = new List<Pair<Guid, string>>();
            var chromatograms = new List<Pair<ChromatogramViewModel, string>>();

            if (calibration != null)
            {
                // There is no count check here, and All returns true for an empty list, so a
                // control with no coefficients takes this branch and ends up with no mixtures
                // listed.
                if (calibration.ControlCoefficients.All(x => x.MixtureChromatograms != null))
                {
                    var newmixtures = new Dictionary<Guid, List<Pair<Guid, List<string>>>>();

                    foreach (var coefficient in calibration.ControlCoefficients)
                    {
                        foreach (var mp in coefficient.MixtureChromatograms)
                        {
                            if (newmixtures.ContainsKey(mp.First))
                            {
                                foreach (var chrm in mp.Second)
                                {
                                    var index = newmixtures[mp.First].FindIndex(x => x.First == chrm);
                                    if (index >= 0)
                                    {
                                        newmixtures[mp.First][index].Second.Add(coefficient.NameId);
                                    }
                                    else
                                    {
                                        newmixtures[mp.First].Add(new Pair<Guid, List<string>>(chrm, new List<string>() { coefficient.NameId }));
                                    }
                                }
                            }
                            else
                            {
                                newmixtures[mp.First] = new List<Pair<Guid, List<string>>>();
                                foreach (var chrm in mp.Second)
                                {
                                    newmixtures[mp.First].Add(new Pair<Guid, List<string>>(chrm, new List<string>() { coefficient.NameId }));
                                }
                            }
                        }
                    }
                    foreach (var kvp in newmixtures)
                    {
                        var mixture = DbService.Mixture.SelectMixtureById(kvp.Key);

                        if (mixture != null)
                        {
                            mixtures.Add(new Pair<Guid, string>(mixture.Id, mixture.Name));

                            var i = 1;
                            foreach (var chrmp in kvp.Value)
                            {
                                var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks(chrmp.First);
                                if (chromatogram != null)
                                {
                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => chrmp.Second.Contains(x.NameId)).ToList();
                                }
                                if (chromatogram != null && Options.HideGroupedComponents)
                                {
                                    var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);

                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                                }
                                var chrm = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames, "", "");
                                if (chrm != null)
                                {
                                    chromatograms.Add(new Pair<ChromatogramViewModel, string>(chrm, $"{i++} – [{mixture.Name}] – {chrm.AssayDate}"));
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var mp in calibration.MixtureChromatograms)
                    {
                        var mixture = DbService.Mixture.SelectMixtureById(mp.First);
                        if (mixture != null)
                        {
                            mixtures.Add(new Pair<Guid, string>(mixture.Id, mixture.Name));
                            var i = 1;
                            foreach (var chrm in mp.Second)
                            {
                                var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks(chrm);
                                if (chromatogram != null && Options.HideGroupedComponents)
                                {
                                    var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);

                                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                                }
                                var c = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames, "", "");
                                if (c != null)
                                {
                                    chromatograms.Add(new Pair<ChromatogramViewModel, string>(c, $"{i++} – [{mixture.Name}] – {c.AssayDate}"));
                                }
                            }
                        }
                    }
                }
            }

            // A null view model sends the user back to the control list; otherwise the page or its
            // PDF is produced as for calibrations.
            var viewModel = CalibrationControlViewModel.Init(calibration, mixtures, chromatograms, ComponentNames, FlowNames, reportOptions.Device, reportOptions.Footer);

            if (viewModel == null)
            {
                return RedirectToAction("CalibrationControl");
            }

            if (export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/CalibrationControlDetails.cshtml", viewModel);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                var fileDownloadName = $"CalibrationControl_{viewModel.Created:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(viewModel);
        }

        #endregion

        #region Middle

        /// <summary>
        /// Рассчитывает физико-химические показатели и неопределённости концентраций пиков для заданного среднего.
        /// </summary>
        /// <param name="options">параметры расчёта</param>
        /// <param name="model">средний хроматографический анализ</param>
        /// <param name="isMassConcentration">признак массовой концентрации</param>
        private static void RecalcMiddleChromatogram(CalcOptions options, ref MiddleChromatogram model, bool isMassConcentration)
        {
            // Physico-chemical properties are recomputed only for non-mass concentrations and only
            // when both temperature options convert by name into the calculation enums; a failed
            // conversion leaves properties as loaded while the peak uncertainties below are still
            // set.
            if (!isMassConcentration)
            {
                var valid = true;

                // The conversion goes through the enum name, so the two enums must share member
                // names for this to succeed.
                if (!Enum.TryParse<Veltatec.Calc.BurnoutTemperature>(options.BurnoutTemperature.ToString(), out var burnoutTemperature))
                {
                    valid = false;
                }

                if (!Enum.TryParse<Veltatec.Calc.MeasureTemperature>(options.MeasureTemperature.ToString(), out var measureTemperature))
                {
                    valid = false;
                }

                if (valid)
                {
                    Veltatec.Evaluation.Evaluation.MakeProperties313692008(options.IsMethaneByDifference, burnoutTemperature, measureTemperature, ref model);
                }
            }

            // Every peak gets a fresh average uncertainty: GetUX with false for mass
            // concentrations, GetPeakUncertainty with the methane option otherwise.
            foreach (var peak in model.Peaks)
            {
                if (isMassConcentration)
                {
                    peak.AvgUConcentration = Veltatec.Evaluation.Evaluation.GetUX(peak.NameId, peak.AvgConcentration, false);
                }
                else
                {
                    peak.AvgUConcentration = Veltatec.Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.AvgConcentration, options.IsMethaneByDifference);
                }
            }
        }

        /// <summary>
        /// GET: Analyzes/Middle по умолчанию
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Middle()
        {
            // The default range is the current hour so far; e.g. at 14:37 it runs from 14:00 today
            // to now, on flow 0.
            var dateTimeTo = DateTime.Now;
            var dateTimeFrom = dateTimeTo.Date.AddHours(dateTimeTo.Hour);

            var calcOptions = DbService.Option.SelectCalcOptions();

            // May return null when there is no data; every later step checks for that.
            var chrm = DbService.Chromatogram.SelectChromatogramMiddle(dateTimeFrom, dateTimeTo, 0);

            // Grouped components are removed before recalculation, so properties and uncertainties
            // are computed without them.
            if (Options.HideGroupedComponents && chrm != null)
            {
                var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(0);

                chrm.Peaks = chrm.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
            }

            var reportOptions = DbService.Option.SelectReportOptions();

            if (chrm != null)
            {
                RecalcMiddleChromatogram(calcOptions, ref chrm, chrm.IsMassConcentration);
            }

            // MiddleChromatogramViewModel.Init receives the chromatogram even when it is null; the
            // view model is checked before its properties are touched.
            var viewModel = new ChromatogramDateRangeViewModel
            {
                DateRange = new DateTimeRangeViewModel(dateTimeFrom, dateTimeTo, 0, FlowNames),

                Chromatogram = MiddleChromatogramViewModel.Init(chrm, ComponentNames, false, reportOptions.Device, reportOptions.Footer),

                CalculatedTime = calcOptions.CalculatedTime
            };

            if (viewModel.Chromatogram != null)
            {
                // Properties listed in Options.Properties and not in _excludeProperties are kept,
                // ordered by their position in Options.Properties.
                viewModel.Chromatogram.Properties = viewModel.Chromatogram.Properties.Where(x => Options.Properties.Contains(x.NameId) && !_excludeProperties.Contains(x.NameId)).OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();
            }

            ViewBag.PDF = false;

            return View(viewModel);
        }

        /// <summary>
        /// POST: Analyzes/Middle по умолчанию
        /// </summary>
        /// <param name="collection">коллекция входных значений формы</param>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Middle(ChromatogramDateRangeViewModel collection, bool export = false)
        {
            // Flow names are restored on the posted model so the form can be shown in any outcome.
            collection.DateRange.FlowNamesInstance = FlowNames;

            // Data is loaded only for valid input; an invalid form is shown back with whatever it
            // posted.
            if (ModelState.IsValid)
            {
                var chrm = DbService.Chromatogram.SelectChromatogramMiddle(collection.DateRange.DateTimeFrom, collection.DateRange.DateTimeTo, collection.DateRange.FlowNumber);

                if (Options.HideGroupedComponents && chrm != null)
                {
                    var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(collection.DateRange.FlowNumber);

                    chrm.Peaks = chrm.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                }

                var calcOptions = DbService.Option.SelectCalcOptions();

                var reportOptions = DbService.Option.SelectReportOptions();

                if (chrm != null)
                {
                    RecalcMiddleChromatogram(calcOptions, ref chrm, chrm.IsMassConcentration);
                }

                collection.CalculatedTime = calcOptions.CalculatedTime;

                collection.Chromatogram = MiddleChromatogramViewModel.Init(chrm, ComponentNames, false, reportOptions.Device, reportOptions.Footer);

                if (collection.Chromatogram != null)
                {
                    collection.Chromatogram.Properties = collection.Chromatogram.Properties.Where(x => Options.Properties.Contains(x.NameId) && !_excludeProperties.Contains(x.NameId)).OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();
                }
            }

            // The export branch runs whatever the validation result and renders the model as it
            // stands at this point.
            if (export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/Middle.cshtml", collection);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                // The file name carries both bounds of the range in the same date-time form with a
                // literal Z.
                var fileDownloadName = $"Middle_{collection.DateRange.DateTimeFrom:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}_{collection.DateRange.DateTimeTo:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(collection);
        }

        /// <summary>
        /// Builds the averaged CSV: header and device texts, a count line, a column header row, one
        /// row per averaged chromatogram grouped by date, the footnote and the footer text. group
        /// picks the grouping passed to SelectChromatogramMiddleGroupByDate.
        /// </summary>
        private string GetCsvChromatogramMiddle(DateTime dateTimeFrom, DateTime dateTimeTo, int group, int flow, bool area = false, bool height = false, bool time = false)
        {
            // Each returned item holds averaged peak and property values for one date group.
            var chromatograms = DbService.Chromatogram.SelectChromatogramMiddleGroupByDate(dateTimeFrom, dateTimeTo, group, flow);

            if (Options.HideGroupedComponents)
            {
                var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(flow);

                foreach (var chromatogram in chromatograms)
                {
                    chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                }
            }

            var calcOptions = DbService.Option.SelectCalcOptions();

            // Each averaged chromatogram gets its properties and peak uncertainties recomputed as
            // in the Middle page.
            if (chromatograms.Count > 0)
            {
                chromatograms.ForEach(x => RecalcMiddleChromatogram(calcOptions, ref x, x.IsMassConcentration));
            }

            foreach (var chromatogram in chromatograms)
            {
                // Properties are kept only when not excluded and listed in Options.Properties;
                // headers and values below skip excluded names again, so both stay the same width.
                chromatogram.Properties = chromatogram.Properties.Where(x => !_excludeProperties.Contains(x.NameId) && Options.Properties.Contains(x.NameId)).ToList();
            }

            var reportOptions = DbService.Option.SelectReportOptions();

            var calcOptions1 = DbService.Option.SelectCalcOptions();

            var now = DateTime.Now;
            // Object handed to the Csv writer with the report header and footer texts, carrying
            // today's date and the two range bounds as dd.MM.yyyy and the group id.
            var model = new
            {
                Now = now.ToString("dd.MM.yyyy"),
                Lower = dateTimeFrom.ToString("dd.MM.yyyy"),
                Upper = dateTimeTo.ToString("dd.MM.yyyy"),
                GroupId = group
            };

            var csv = new Csv(CultureHelper.GetCurrentCultureInfo(), ";");


            var peaks_by_col = chromatograms.Select(x => x.Peaks).ToList();

            List<string> peak_headers;


            if (chromatograms.Count > 0)
            {
                // Same header rules as the chromatogram CSV, except that the "*" mark here matches
                // external components by NameId alone, for any flow.
                peak_headers = chromatograms[0].Peaks.Select(x => ((!Options.HideGroupedComponents && x.ComponentGroupId != Guid.Empty) ? "<– " : "") + ComponentNames.GetName(x.NameId) + ((calcOptions1.ExternalComponents.Find(y => y.NameId == x.NameId) != null) ? ("*") : (""))).ToList();
            }
            else
            {
                peak_headers = new List<string>();
            }

            var props_by_col = OrderDoubleListByPk(chromatograms.Select(x => x.Properties), x => x.NameId, out var property_headers);

            var middleChromatogramViewModelType = typeof(MiddleChromatogramViewModel);

            {
                // The header text and the device text each take a line of their own.
                csv.Add(reportOptions.Header, model);
            }
            csv.AddLine();

            csv.Add(reportOptions.Device, model);
            csv.AddLine();

            // Count line formatted with the sum of Count over all groups.
            csv.Add(string.Format(Resources.Resources.AnalyzesTitleChromatogramReportCount, chromatograms.Sum(x => x.Count)));
            csv.AddLine();

            // Заголовок

            csv.Add("#");
            // When GetFieldName yields null the column is headed "Date" here rather than the
            // member name.
            csv.Add(GetFieldName(middleChromatogramViewModelType, "AssayDate") ?? "Date");

            var peakType = typeof(PeakViewModel);

            var peakAreaFieldName = GetFieldName(peakType, "Area") ?? "Area";
            var peakHeightFieldName = GetFieldName(peakType, "Height") ?? "Height";
            var peakTimeFieldName = GetFieldName(peakType, "Time") ?? "Time";
            var peakUnitFieldName = GetFieldName(peakType, "Unit") ?? "Unit";

            foreach (var peakHeader in peak_headers)
            {
                csv.Add(peakHeader);

                csv.Add(peakUnitFieldName);

                if (area)
                {
                    csv.Add(peakAreaFieldName);
                }

                if (height)
                {
                    csv.Add(peakHeightFieldName);
                }

                if (time)
                {
                    csv.Add(peakTimeFieldName);
                }
            }

            // Property headers follow the sorted NameIds from OrderDoubleListByPk.
            foreach (var propertyHeader in property_headers)
            {
                if (!_excludeProperties.Contains(propertyHeader))
                {
                    csv.Add(PropertyNames.GetName(propertyHeader));
                }
            }

            csv.AddLine();

            // Значения

            foreach (var (chromatogram, j) in chromatograms.Select((x, i) => (x, i)))
            {
                csv.Add(j + 1);
                // The date is written as "yyyy-M-dd HH:00:00", so minutes and seconds always show
                // as zeros.
                csv.Add(chromatogram.AssayDate, "yyyy-M-dd HH:00:00");

                foreach (var peak in peaks_by_col[j])
                {
                    if (peak == null)
                    {
                        csv.Add(0);
                        csv.Add("");

                        if (area)
                        {
                            csv.Add(0);
                        }

                        if (height)
                        {
                            csv.Add(0);
                        }

                        if (time)
                        {
                            csv.Add(0);
                        }
                    }
                    else
                    {
                        // As in the chromatogram CSV, but on the averaged concentration and its
                        // averaged uncertainty; area, height and time use the averaged values too.
                        if (Options.RoundGOST && peak.AvgUConcentration > 0)
                        {
                            RoundHelpers.RoundSign(peak.AvgConcentration, peak.AvgUConcentration, out var concentration, out var numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                        else
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.AvgConcentration, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                        csv.Add(UnitNames.GetUnitName(peak.Unit.ToString()));

                        if (area)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.AvgArea, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }

                        if (height)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.AvgHeight, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }

                        if (time)
                        {
                            var numberOfDigits = Options.NumberOfDigits;

                            var concentration = Math.Round(peak.AvgTime, numberOfDigits);

                            csv.Add(concentration, numberOfDigits);
                        }
                    }
                }

                foreach (var property in props_by_col[j])
                {

                    if (property == null)
                    {
                        csv.Add(0);
                    }
                    else
                    {
                        // Excluded names write no cell at all, matching their absence from the
                        // header row.
                        if (!_excludeProperties.Contains(property.NameId))
                        {
                            if (Options.RoundPCPGOST)
                            {
                                if (Array.IndexOf(CVWobbeProperties, property.NameId) >= 0)
                                {
                                    const int numberOfDigits = 2;

                                    var value = Math.Round(property.AvgValue, numberOfDigits);

                                    csv.Add(value, numberOfDigits);
                                }
                                else if (Array.IndexOf(DensityProperties, property.NameId) >= 0)
                                {
                                    const int numberOfDigits = 4;

                                    var value = Math.Round(property.AvgValue, numberOfDigits);

                                    csv.Add(value, numberOfDigits);
                                }
                                else if (Array.IndexOf(MethaneNumberProperties, property.NameId) >= 0)
                                {
                                    const int numberOfDigits = 0;

                                    var value = Math.Round(property.AvgValue, numberOfDigits);

                                    csv.Add(value, numberOfDigits);
                                }
                                else
                                {
                                    var numberOfDigits = Options.NumberOfDigits;

                                    var value = Math.Round(property.AvgValue, numberOfDigits);

                                    csv.Add(value, numberOfDigits);
                                }
                            }
                            else
                            {
                                var numberOfDigits = Options.NumberOfDigits;

                                var value = Math.Round(property.AvgValue, numberOfDigits);

                                csv.Add(value, numberOfDigits);
                            }
                        }
                    }
                }

                csv.AddLine();
            }

            // The footnote line is followed by blank lines before the footer text.
            csv.Add($"* - {Resources.Resources.ExReportComment01}");

            csv.AddLine();

            csv.AddLine();
            csv.AddLine();

            {
                csv.Add(reportOptions.Footer, model);
            }
            csv.AddLine();

            var result = csv.ToString();

            return result;
        }

        /// <summary>
        /// Report form that lets the user pick a date range, flow, grouping and optional peak
        /// columns.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Report()
        {
            var viewModel = new ReportMiddleViewModel(FlowNames);
            return View(viewModel);
        }

        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Report(ReportMiddleViewModel collection)
        {
            collection.FlowNamesInstance = FlowNames;

            if (ModelState.IsValid)
            {
                // GroupBy 0 selects the plain list; any higher value selects the averaged CSV with
                // GroupBy minus 1 as the group, e.g. GroupBy 1 passes group 0.
                if (collection.GroupBy > 0)
                {
                    return File(Utf8ToWin1251(GetCsvChromatogramMiddle(collection.DateFrom, collection.DateTo, collection.GroupBy - 1, collection.FlowNumber, collection.Area, collection.Height, collection.Time)), "text/csv", $"Middle-{DateTime.Now:yy-MM-dd}.csv");
                }
                else
                {
                    // The plain list covers whole days: DateTo.Date.AddDays(1).AddSeconds(-1) is
                    // 23:59:59 of the chosen end day.
                    return ExportChromatogramToCsv(collection.DateFrom.Date, collection.DateTo.Date.AddDays(1).AddSeconds(-1), collection.FlowNumber, collection.Area, collection.Height, collection.Time);
                }
            }

            return View(collection);
        }

        #endregion

        #region Mixtures

        /// <summary>
        /// Shows one mixture; an unknown id falls back to the chromatogram list.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Mixture(Guid id)
        {
            var viewModel = MixtureViewModel.Init(DbService.Mixture.SelectMixtureById(id), FlowNames);

            if (viewModel == null)
            {
                return RedirectToAction("Index");
            }

            return View(viewModel);
        }

        /// <summary>
        /// Empty Shewhart chart form with component and flow lists.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Shewhart()
        {
            var viewModel = new ShewhartViewModel(ComponentNames, FlowNames);

            ViewBag.PDF = false;

            return View(viewModel);
        }

        /// <summary>
        /// Dates are widened to whole days before any query: the start at midnight, the end at
        /// 23:59:59 of its day.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Shewhart(ShewhartViewModel collection)
        {
            collection.DateFrom = collection.DateFrom.Date;
            collection.DateTo = collection.DateTo.Date.AddDays(1).AddSeconds(-1);

            collection.ComponentNamesInstance = ComponentNames;

            collection.FlowNamesInstance = FlowNames;


            // Reads only the first calibration in the range for the flow (page 1, one row, the
            // other filters at -1) to learn the calibration type.
            var data = DbService.Calibration.SelectCalibration(collection.DateFrom, collection.DateTo, collection.FlowNumber, -1, -1, -1, 1, 1);

            // With no calibration in the range, the form is shown back without chart data.
            if (data.Items.Count == 0)
            {
                ViewBag.PDF = false;

                return View(collection);
            }

            // Linear calibrations chart coefficients against the initial coefficient; any other
            // type uses the non-linear queries.
            if (data.Items[0].CalibrationType == CalibrationType.Linear)
            {
                var initialCoefficients = DbService.Calibration.SelectInitialCoefficient(collection.NameId, collection.FlowNumber);

                // A missing initial coefficient becomes -1, so it fails the positive check below
                // just like a zero.
                var coefficient = initialCoefficients.GetValueOrDefault(-1);

                if (coefficient > 0)
                {
                    // Queries run only for valid input; on invalid input null data and null
                    // Shewhart options are handed to the setter.
                    collection.SetDataXLinear(ModelState.IsValid ? DbService.Calibration.SelectCoefficientLinear(collection.DateFrom, collection.DateTo, collection.NameId, collection.FlowNumber) : null, coefficient, ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null, Options.NumberOfDigits);

                    collection.SetDataRLinear(ModelState.IsValid ? DbService.Calibration.SelectCoefficientRLinear(collection.DateFrom, collection.DateTo, collection.NameId, collection.FlowNumber) : null, Options.NumberOfDigits);
                }
                else
                {
                    // Without a positive initial coefficient no chart data is set and an error
                    // message is flashed instead.
                    Flash.Error(Resources.Resources.FlashingError, Resources.Resources.FlashingAnalyzesShewhartCalibrationNoInit);
                }
            }
            else
            {
                collection.SetDataXNonLinear(ModelState.IsValid ? DbService.Calibration.SelectCoefficientNonLinear(collection.DateFrom, collection.DateTo, collection.NameId, collection.FlowNumber) : null, ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null, Options.NumberOfDigits);

                collection.SetDataRNonLinear(ModelState.IsValid ? DbService.Calibration.SelectCoefficientRNonLinear(collection.DateFrom, collection.DateTo, collection.NameId, collection.FlowNumber) : null, Options.NumberOfDigits);
            }

            // The Export flag comes from the posted form; the PDF is built from the same view
            // after the chart data is set.
            if (collection.Export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/Shewhart.cshtml", collection);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                // The file name joins the component name, flow name and the two dates.
                var fileDownloadName = $"Shewhart_{collection.Name}_{FlowNames.GetName(collection.FlowNumber)}_{collection.DateFrom:yyyy'-'MM'-'dd}_{collection.DateTo:yyyy'-'MM'-'dd}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(collection);
        }

        /// <summary>
        /// Empty trends form with component, property and flow lists and the configured calculated
        /// time.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Trends()
        {
            var viewModel = new TrendsViewModel(ComponentNames, PropertyNames, FlowNames, DbService.Option.SelectCalcOptions().CalculatedTime);

            ViewBag.PDF = false;

            return View(viewModel);
        }

        /// <summary>
        /// Builds a trend for either a property or a peak component, chosen by the posted NameId.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Trends(TrendsViewModel collection)
        {
            collection.ComponentNamesInstance = ComponentNames;

            collection.PropertyNamesInstance = PropertyNames;

            collection.FlowNamesInstance = FlowNames;

            collection.CalculatedTime = DbService.Option.SelectCalcOptions().CalculatedTime;

            // A NameId that PropertyNames maps to a different text is treated as a property;
            // otherwise it is charted as a peak component with Shewhart options.
            if (PropertyNames.GetName(collection.NameId) != collection.NameId)
            {
                collection.SetPropertyData(ModelState.IsValid ? DbService.Chromatogram.SelectPropertyCoefficientGroupByDate(collection.DateTimeFrom, collection.DateTimeTo, collection.GroupBy, collection.FlowNumber, collection.NameId) : null);
            }
            else
            {
                collection.SetPeakData(ModelState.IsValid ? DbService.Chromatogram.SelectPeakCoefficientGroupByDate(collection.DateTimeFrom, collection.DateTimeTo, collection.GroupBy, collection.FlowNumber, collection.NameId) : null, ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null);
            }

            if (collection.Export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/Trends.cshtml", collection);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                var fileDownloadName = $"Trends_{collection.Name}_{FlowNames.GetName(collection.FlowNumber)}_{collection.DateTimeFrom:yyyy'-'MM'-'dd}_{collection.DateTimeTo:yyyy'-'MM'-'dd}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(collection);
        }

        /// <summary>
        /// Trend of one peak parameter, chosen by TrendNameId, for one component over the date
        /// range; null data is set when the form is invalid.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult TrendsByComponent(TrendsByComponentViewModel collection)
        {
            collection.ComponentNamesInstance = ComponentNames;

            collection.FlowNamesInstance = FlowNames;

            collection.CalculatedTime = DbService.Option.SelectCalcOptions().CalculatedTime;

            collection.SetData(ModelState.IsValid ? DbService.Chromatogram.SelectPeakCoefficientParamByDate(collection.DateTimeFrom, collection.DateTimeTo, collection.FlowNumber, collection.NameId, collection.TrendNameId) : null);

            if (collection.Export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/TrendsByComponent.cshtml", collection);

                var converter = new HtmlToPdf();
                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                var fileDownloadName = $"TrendsByComponent_{collection.Name}_{collection.TrendName}_{FlowNames.GetName(collection.FlowNumber)}_{collection.DateTimeFrom:yyyy'-'MM'-'dd}_{collection.DateTimeTo:yyyy'-'MM'-'dd}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(collection);
        }

        /// <summary>
        /// Empty form for the per-component trend.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult TrendsByComponent()
        {
            var viewModel = new TrendsByComponentViewModel(ComponentNames, FlowNames, DbService.Option.SelectCalcOptions().CalculatedTime);

            ViewBag.PDF = false;

            return View(viewModel);
        }

        #endregion

        #region Control

        /// <summary>
        /// Paged list of control runs, 25 per page, with empty text arguments for the list rows.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Control(int? page)
        {
            var control = DbService.Control.SelectControl(page ?? 1, 25);

            var viewModel = new Page<ControlViewModel>
            {
                CurrentPage = control.CurrentPage,
                ItemsPerPage = control.ItemsPerPage,
                TotalItems = control.TotalItems,
                TotalPages = control.TotalPages,
                Items = control.Items.ConvertAll(x => new ControlViewModel(x, ComponentNames, FlowNames, "", "", ""))
            };

            return View(viewModel);
        }

        /// <summary>
        /// Control run details with its mixture name and the two chromatograms it refers to.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult ControlDetails(Guid id)
        {
            var reportOptions = DbService.Option.SelectReportOptions();

            var control = DbService.Control.SelectControlById(id);

            var mixtureName = "";
            // The mixture name stays empty when the control or its mixture cannot be found.
            if (control != null)
            {
                var mixture = DbService.Mixture.SelectMixtureById(control.MixtureId);
                if (mixture != null)
                {
                    mixtureName = mixture.Name;
                }
            }

            var viewModel = ControlViewModel.Init(control, ComponentNames, FlowNames, mixtureName, reportOptions.Device, reportOptions.Footer);

            // No view model means no control to show, so the user returns to the control list.
            if (viewModel == null)
            {
                return RedirectToAction("Control");
            }

            // Reached only with a view model, so control is not null here; the grouped components
            // are read once and used for both chromatograms.
            var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(control.FlowNumber);

            // Either chromatogram may be missing; the null is handed to ChromatogramViewModel.Init
            // as it is.
            var c1 = DbService.Chromatogram.SelectChromatogramWithPeaks(viewModel.ChromatogramId1);

            if (c1 != null && Options.HideGroupedComponents)
            {
                c1.Peaks = c1.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
            }

            viewModel.Chromatogram1 = ChromatogramViewModel.Init(c1, ComponentNames, FlowNames, "", "");

            var c2 = DbService.Chromatogram.SelectChromatogramWithPeaks(viewModel.ChromatogramId2);

            if (c2 != null && Options.HideGroupedComponents)
            {
                c2.Peaks = c2.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
            }

            viewModel.Chromatogram2 = ChromatogramViewModel.Init(c2, ComponentNames, FlowNames, "", "");

            return View(viewModel);
        }

        /// <summary>
        /// Empty Shewhart form for control runs; Guid.Empty as the selected mixture stands for the
        /// "all mixtures" entry.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult ShewhartForControl()
        {
            var viewModel = new ShewhartForControlViewModel(ComponentNames);

            ViewBag.SelectedMixture = Guid.Empty;

            ViewBag.PDF = false;

            return View(viewModel);
        }

        /// <summary>
        /// Dates are widened to whole days, then the range chart is set and, when allowed, the
        /// value chart.
        /// </summary>
        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult ShewhartForControl(ShewhartForControlViewModel collection)
        {
            collection.DateFrom = collection.DateFrom.Date;
            collection.DateTo = collection.DateTo.Date.AddDays(1).AddSeconds(-1);

            collection.ComponentNamesInstance = ComponentNames;

            // The range data is queried twice, by concentration and by mixture, and both go to
            // SetDataR; with invalid input both are null.
            collection.SetDataR(ModelState.IsValid ? DbService.Control.SelectControlConcentrationRConcentration(collection.DateFrom, collection.DateTo, collection.NameId, collection.SelectedMixture) : null, ModelState.IsValid ? DbService.Control.SelectControlConcentrationRMixture(collection.DateFrom, collection.DateTo, collection.NameId, collection.SelectedMixture) : null, Options.NumberOfDigits);

            // The value chart is built only when at most one mixture is in play or one specific
            // mixture (not Guid.Empty) is selected.
            if (collection.MixturesCount <= 1 || !collection.SelectedMixture.Equals(Guid.Empty))
            {
                collection.SetDataX(ModelState.IsValid ? DbService.Control.SelectControlConcentrationX(collection.DateFrom, collection.DateTo, collection.NameId, collection.SelectedMixture) : null, ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null, Options.NumberOfDigits);
            }

            // The selected mixture goes to ViewBag so the view can preselect it in the mixture
            // list.
            ViewBag.SelectedMixture = collection.SelectedMixture;

            if (collection.Export)
            {
                ViewBag.PDF = true;

                var html = RenderRazorViewToString("~/Views/Analyzes/ShewhartForControl.cshtml", collection);

                var converter = new HtmlToPdf();

                converter.Options.CssMediaType = HtmlToPdfCssMediaType.Print;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = HtmlToPdfPageFitMode.AutoFit;
                converter.Options.PdfPageSize = PdfPageSize.A4;

                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";

                var fileDownloadName = $"ShewhartForControl_{collection.Name}_{collection.DateFrom:yyyy'-'MM'-'dd}_{collection.DateTo:yyyy'-'MM'-'dd}.pdf";

                var pdfDocument = converter.ConvertHtmlString(html, baseUrl);

                return File(pdfDocument.Save(), "application/pdf", fileDownloadName);
            }

            ViewBag.PDF = false;

            return View(collection);
        }

        /// <summary>
        /// JSON source for the mixture drop-down: returns the mixtures used by control runs in the
        /// range, headed by an "all" entry.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult GetUsedMixturesByDate(string dateFrom, string dateTo)
        {
            DateTime from;
            DateTime to;

            // Both dates are trimmed and parsed with the current culture; a null, empty or
            // unparsable value ends in the catch below.
            try
            {
                from = DateTime.Parse(dateFrom.Trim(), CultureHelper.GetCurrentCultureInfo());
                to = DateTime.Parse(dateTo.Trim(), CultureHelper.GetCurrentCultureInfo());
            }
            catch (Exception)
            {
                // On a parse failure the list holds only the selected "all" entry.
                var emptyResult = new List<SelectListItem>();

                emptyResult.Add(new SelectListItem { Value = Guid.Empty.ToString(), Text = Resources.Resources.VmShewhartForControlMixtureAll, Selected = true });

                return Json(emptyResult, JsonRequestBehavior.AllowGet);
            }

            // Pairs of mixture id and name used by control runs between the two dates.
            var result = DbService.Control.GetUsedMixturesByDate(from, to);

            // Only more than one mixture gives a real choice; then the mixtures follow an
            // unselected "all" entry at index 0.
            if (result.Count > 1)
            {
                var jsonResult = result.ConvertAll(x => new SelectListItem { Value = x.First.ToString(), Text = x.Second });

                jsonResult.Insert(0, new SelectListItem { Value = Guid.Empty.ToString(), Text = Resources.Resources.VmShewhartForControlMixtureAll });
                
                return Json(jsonResult, JsonRequestBehavior.AllowGet);
            }

            // Zero or one mixture produces the same single selected "all" entry as a parse
            // failure.
            var emptyResult1 = new List<SelectListItem>();

            emptyResult1.Add(new SelectListItem { Value = Guid.Empty.ToString(), Text = Resources.Resources.VmShewhartForControlMixtureAll, Selected = true });

            return Json(emptyResult1, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
