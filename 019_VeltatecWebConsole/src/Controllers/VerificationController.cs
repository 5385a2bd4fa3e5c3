/*
 * Serves an admin page for running and reviewing analyzer checks: calibration, measurement and
 * verification jobs, paged verification results, and Shewhart charts of calibration coefficients
 * that can also be exported as PDF. Index builds the whole page model from database reads, and its
 * POST variant rebuilds the same model around a Shewhart chart built by GetShewhartViewModel.
 * Calibration, Measurement and Verification check their posted forms, send a "scheduler_runjob"
 * command through the transfer client, report the outcome with a flash message and redirect to tab
 * 4 of Index. Details and GetVerificationData return one stored verification result as a page, PDF
 * or JSON file, and UpdateMonitoring returns just the status block.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Threading;
using Veltatec.WebConsole.Models;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using Veltatec.Communication;
using Veltatec.Tools;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using MvcFlash.Core.Extensions;
using Newtonsoft.Json;
using System.Text;
using NPoco;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Adds to BaseController, which supplies DbService, FlowNames, ComponentNames, Options and
    /// RenderRazorViewToString; each job action here talks to the device only through the transfer
    /// client.
    /// </summary>
    public class VerificationController: BaseController
    {
        /// <summary>
        /// Client that carries scheduler commands; the Calibration, Measurement and Verification
        /// actions send their jobs through it.
        /// </summary>
        readonly ITransferClient _transferClient;

        /// <summary>
        /// The transfer client arrives through the transferSlave parameter and is kept for the life
        /// of the controller; the database service goes to the base class.
        /// </summary>
        public VerificationController(IDbService dbService, ITransferClient transferSlave)
            : base(dbService)
        {
            _transferClient = transferSlave;
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Index(int ? page, int tabnum = 1)
        {
            // Reads current task rows and active mixtures once, so every list built from taskData
            // below comes from the same snapshot.
            var options = DbService.Option.SelectCalcOptions();
            var taskData = DbService.TaskData.SelectCurrentTasks();
            var mixtures = DbService.Mixture.SelectActiveMixtures();

            // Three run forms are built, one per action type; only the calibration form gets the
            // active mixtures. CalibrationRunCount starts at 3, which is how many times
            // Calibration sends its job unless the form changes it.
            var model = new VerificationToolsViewModel
            {
                CalibrationRunCount = 3,
                CalibrationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Calibrations, mixtures.ConvertAll(x => new MixtureViewModel(x, FlowNames))),
                MeasurementRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Measurements),
                VerificationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Verifications),

                LastActionType = DbService.Bridge.SelectLastActionType(),
                HomeViewModel = new HomeViewModel()
                {
                    IpAddress =  "",
                    DeviceMode = DbService.Bridge.SelectDeviceMode(),
                    Chromatograms = null,
                    Sensors = DbService.Sensor.SelectSensorsData().Where(x => x != null && x.CurrentErrorCode > 0).Select(x => new SensorDataViewModel(x)).ToList(),
                    IsAutomationEnabled = true,
                    AnalysisTimes = taskData.Select(x => x.AnalysisTime).ToList(),
                    AnalysisStartedTimes = taskData.Select(x => x.AnalysisStartedTime).ToList(),
                    AnalysingFlows = taskData.Select(x => x.AnalysingFlow < 0 ? "—" : FlowNames.GetName(x.AnalysingFlow)).ToList(),
                    CurrentError = DbService.Bridge.SelectCurrentError(),
                    CurrentActions = taskData.Select(x => x.CurrentAction).ToList(),
                    CurrentDeviceTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds,
                    CurrentStages = taskData.Select(x => x.CurrentStage).ToList(),
                    CurrentChromatogramCounters = taskData.Select(x => x.CurrentChromatogramCounter).ToList(),
                    PurgeTimes = taskData.Select(x => x.PurgeTime).ToList(),
                    PurgeStartedTimes = taskData.Select(x => x.PurgeStartedTime).ToList(),
                }
            };

            // Tab number comes from the query and defaults to 1; ViewBag.PDF is false here because
            // the page is rendered for the browser, not for PDF export.
            ViewBag.TabNum = tabnum;
            ViewBag.PDF = false;

            // Ten results per page; a missing page number means page 1. The NPoco page fields are
            // copied into a new page whose items are view models.
            var verificationResults = DbService.VerificationResult.SelectVerificationResult(page ?? 1, 10);
            model.Verifications = new Page<VerificationResultViewModel>
            {
                CurrentPage = verificationResults.CurrentPage,
                ItemsPerPage = verificationResults.ItemsPerPage,
                TotalItems = verificationResults.TotalItems,
                TotalPages = verificationResults.TotalPages,
                Items = verificationResults.Items.ConvertAll(x => new VerificationResultViewModel(x))
            };

            // The result panel follows the last action type reported by the bridge: a chromatogram
            // after a measurement, a Shewhart chart after a calibration, the last verification
            // after a verification, and nothing for any other value.
            switch (model.LastActionType)
            {
                case "Measurement":
                {
                    var chromatogram = DbService.Chromatogram.SelectChromatogramWithPeaks();
                    // With HideGroupedComponents on, peaks whose NameId belongs to a component
                    // group of that chromatogram's flow are dropped before the view model is
                    // built. The null check skips this when there is no chromatogram.
                    if (chromatogram != null && Options.HideGroupedComponents)
                    {
                        var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);
                        chromatogram.Peaks = chromatogram.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
                    }
                    var chromatogramViewModel = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames);
                    if (chromatogramViewModel != null)
                    {
                        // Keeps only the properties listed in Options.Properties, in that list's
                        // order. Example: Properties = [B, A] and chromatogram properties [A, C,
                        // B] give [B, A].
                        chromatogramViewModel.Properties = chromatogramViewModel.Properties
                            .Where(x => Options.Properties.Contains(x.NameId))
                            .OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();
                    }
                    model.ResultViewModel = chromatogramViewModel;
                    break;
                }
                case "Calibration":
                    // Both dates are now, so GetShewhartViewModel covers today from midnight to
                    // 23:59:59. The empty name makes it pick the first component of the newest
                    // calibration found, and the flow is passed as -1. A null return leaves the
                    // panel empty.
                    model.ResultViewModel = GetShewhartViewModel(DateTime.Now, DateTime.Now, "", -1);
                    break;
                case "Verification":
                    var verificationViewModel = VerificationResultViewModel.Init(DbService.VerificationResult.SelectLastVerificationResult());
                    model.ResultViewModel = verificationViewModel;
                    break;
                default:
                    model.ResultViewModel = null;
                    break;
            }

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Index(FormCollection collection)
        {
            // Dates are parsed with the current thread's culture, so they must be posted in that
            // culture's format. Each Parse call throws if its field is missing or malformed.
            var dateFrom = DateTime.Parse(collection["model2.DateFrom"], Thread.CurrentThread.CurrentCulture);
            var dateTo = DateTime.Parse(collection["model2.DateTo"], Thread.CurrentThread.CurrentCulture);
            var nameId = collection["model2.NameId"];
            var flowNumber = int.Parse(collection["model2.FlowNumber"]);

            // May return null when no calibration falls in the range; the export branch then does
            // not run and the page is shown without a chart.
            var model = GetShewhartViewModel(dateFrom, dateTo, nameId, flowNumber);

            if (model != null && bool.Parse(collection["model2.Export"]))
            {
                // ViewBag.PDF must be true before rendering so the Shewhart view renders its PDF
                // layout into the HTML string.
                ViewBag.PDF = true;
                var htmlString = RenderRazorViewToString("~/Views/Analyzes/Shewhart.cshtml", model);

                // Converts with print CSS media on A4 with margins of 10 on each side, fitting the
                // content to the page width.
                var converter = new SelectPdf.HtmlToPdf();
                converter.Options.CssMediaType = SelectPdf.HtmlToPdfCssMediaType.Print;
                converter.Options.PdfPageSize = SelectPdf.PdfPageSize.A4;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = SelectPdf.HtmlToPdfPageFitMode.AutoFit;
                // Site root URL of the current request, passed to the converter so relative links
                // in the HTML, such as stylesheets and images, resolve.
                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";
                // File name joins the component name, flow name and both dates as yyyy-MM-dd.
                // DateTo was moved to 23:59:59 on the same day, so its date is the one requested.
                var fileName = $"Shewhart_{model.Name}_{FlowNames.GetName(model.FlowNumber)}_{model.DateFrom:yyyy'-'MM'-'dd}_{model.DateTo:yyyy'-'MM'-'dd}.pdf";
                var pdf = converter.ConvertHtmlString(htmlString, baseUrl);

                return File(pdf.Save(), "application/pdf", fileName);
            }
            else
            {
                // Same page model as the GET Index, but fixed to tab 4 and the first results page,
                // with the Shewhart model (possibly null) as the result panel.
                var options = DbService.Option.SelectCalcOptions();
                var taskData = DbService.TaskData.SelectCurrentTasks();
                var mixtures = DbService.Mixture.SelectActiveMixtures();

                var viewModel = new VerificationToolsViewModel
                {
                    CalibrationRunCount = 3,
                    CalibrationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Calibrations, mixtures.ConvertAll(x => new MixtureViewModel(x, FlowNames))),
                    MeasurementRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Measurements),
                    VerificationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Verifications),

                    LastActionType = DbService.Bridge.SelectLastActionType(),
                    HomeViewModel = new HomeViewModel()
                    {
                        IpAddress =  "",
                        DeviceMode = DbService.Bridge.SelectDeviceMode(),
                        Chromatograms = null,
                        Sensors = DbService.Sensor.SelectSensorsData().Where(x => x != null && x.CurrentErrorCode > 0).Select(x => new SensorDataViewModel(x)).ToList(),
                        IsAutomationEnabled = true,
                        AnalysisTimes = taskData.Select(x => x.AnalysisTime).ToList(),
                        AnalysisStartedTimes = taskData.Select(x => x.AnalysisStartedTime).ToList(),
                        AnalysingFlows = taskData.Select(x => x.AnalysingFlow < 0 ? "—" : FlowNames.GetName(x.AnalysingFlow)).ToList(),
                        CurrentError = DbService.Bridge.SelectCurrentError(),
                        CurrentActions = taskData.Select(x => x.CurrentAction).ToList(),
                        CurrentDeviceTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds,
                        CurrentStages = taskData.Select(x => x.CurrentStage).ToList(),
                        CurrentChromatogramCounters = taskData.Select(x => x.CurrentChromatogramCounter).ToList(),
                        PurgeTimes = taskData.Select(x => x.PurgeTime).ToList(),
                        PurgeStartedTimes = taskData.Select(x => x.PurgeStartedTime).ToList(),
                    }
                };

                ViewBag.TabNum = 4;
                ViewBag.PDF = false;

                var verificationResults = DbService.VerificationResult.SelectVerificationResult(1, 10);
                viewModel.Verifications = new Page<VerificationResultViewModel>
                {
                    CurrentPage = verificationResults.CurrentPage,
                    ItemsPerPage = verificationResults.ItemsPerPage,
                    TotalItems = verificationResults.TotalItems,
                    TotalPages = verificationResults.TotalPages,
                    Items = verificationResults.Items.ConvertAll(x => new VerificationResultViewModel(x))
                };
                viewModel.ResultViewModel = model;
                return View(viewModel);
            }
        }

        /// <summary>
        /// Shows a success flash; when no text is given the default "settings updated" resource
        /// text is used.
        /// </summary>
        void ShowMessageSuccess(string message = null)
        {
            if (message == null)
            {
                message = Resources.Resources.FlashingSettingsUpdated;
            }

            Flash.Success(Resources.Resources.FlashingSuccess, message);
        }

        /// <summary>
        /// Shows an error flash; when no text is given the default "settings not changed" resource
        /// text is used.
        /// </summary>
        void ShowMessageError(string message = null)
        {
            if (message == null)
            {
                message = Resources.Resources.FlashingSettingsNotChanged;
            }

            Flash.Error(Resources.Resources.FlashingError, message);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Calibration(VerificationToolsViewModel collection)
        {
            // Fills in the lookups the calibration form needs and builds fresh measurement and
            // verification forms, so the model is complete if it is returned to the view below.
            collection.CalibrationRunViewModel.FlowNamesInstance = FlowNames;
            collection.CalibrationRunViewModel.ActionTypes = SchedulerRunActionTypes.Calibrations;
            collection.CalibrationRunViewModel.VisibleActions = Options.Actions;
            collection.MeasurementRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Measurements);
            collection.VerificationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Verifications);

            if (ModelState.IsValid)
            {
                try
                {
                    // Mixture checks and calibration options are saved only for the Calibrate
                    // action; any other action code skips straight to sending the jobs.
                    if (collection.CalibrationRunViewModel.ActionCode == SchedulerAction.Calibrate)
                    {
                        // new calibration options
                        var maxMixture = collection.CalibrationRunViewModel.Mixtures
                            .Where(x => x.IsSelected)
                            .Max(x => x.IsActive);

                        var singleMixtures = "";
                        var multipleMixtures = "";
                        var mixtureComponents = new List<string[]>();
                        for (var mixtureNum = 1; mixtureNum <= maxMixture; ++mixtureNum)
                        {
                            // Gathers, for one mixture number, the names of selected components
                            // across all selected mixtures with that number, grouped by name so
                            // repeats can be counted.
                            var mixtureComponentGroups = collection.CalibrationRunViewModel.Mixtures
                                .Where(x => x.IsSelected)
                                .Where(x => x.IsActive == mixtureNum)
                                .SelectMany(x => x.Concentrations.Where(y => y.IsSelected).Select(z => z.Name))
                                .GroupBy(x => x);

                            // Stores the distinct component names for this number; a number that
                            // no selected mixture uses gets an empty array, which fails the
                            // mismatch check below.
                            mixtureComponents.Add(mixtureComponentGroups.Select(x => x.Key).ToArray());

                            // A name selected in more than one mixture with the same number is a
                            // double. Example: two selected mixtures numbered 2 both selecting CH4
                            // give the double CH4 for number 2.
                            var mixtureComponentDoubles = mixtureComponentGroups
                                .Where(x => x.Count() > 1)
                                .Select(x => x.Key).ToList();

                            if (mixtureComponentDoubles.Count > 0)
                            {
                                // Doubles at numbers above 1 go to multipleMixtures, separated by
                                // "; " unless this is the last number; doubles at number 1 go to
                                // singleMixtures.
                                if (mixtureNum > 1)
                                {
                                    multipleMixtures += $"{mixtureNum}: {string.Join(", ",  mixtureComponentDoubles)}";

                                    if (mixtureNum < maxMixture)
                                    {
                                        multipleMixtures += "; ";
                                    }
                                }
                                else
                                {
                                    singleMixtures += $"{mixtureNum}: {string.Join(", ",  mixtureComponentDoubles)}";
                                }
                            }
                        }

                        // Doubles at any number above 1 always reject the request and return the
                        // form with an error.
                        if (!string.IsNullOrEmpty(multipleMixtures))
                        {
                            ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationDoubleComponentsGt1, multipleMixtures));
                            return View(collection);
                        }

                        // Doubles at number 1 are allowed only with the PeakAreas2 formula; any
                        // other formula rejects the request and names PeakAreas2 in the message.
                        if (!string.IsNullOrEmpty(singleMixtures))
                        {
                            if (collection.CalibrationRunViewModel.Formula != (int)CalibrationFormula.PeakAreas2)
                            {
                                ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationDoubleComponents, singleMixtures, FormulaNames.GetFormulaName(CalibrationFormula.PeakAreas2)));
                                return View(collection);
                            }
                        }

                        // Each number's names are distinct and part of the union, so equal length
                        // means an equal set. Example: number 1 {CH4, C2H6} and number 2 {CH4}
                        // give a union of 2, and number 2 with only 1 name fails.
                        var allPeaks = mixtureComponents.SelectMany(x => x).Distinct().ToArray();
                        var mixtureMismatch = mixtureComponents.Any(x => x.Length != allPeaks.Length);
                        if (mixtureMismatch)
                        {
                            // The message lists each mixture number's components on its own line,
                            // starting on a new line.
                            var mixturesMessage = Environment.NewLine;
                            for (var i = 0; i < mixtureComponents.Count; ++i)
                            {
                                mixturesMessage += $"{i + 1}: {string.Join(", ",  mixtureComponents[i])}";
                                if (i < mixtureComponents.Count - 1)
                                {
                                    mixturesMessage += Environment.NewLine;
                                }
                            }

                            ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationMixtureMismatch, mixturesMessage));

                            return View(collection);
                        }

                        // Each selected mixture is sent as its Id with the NameIds of its selected
                        // components; the checks above used display names. ToDictionary throws on
                        // a repeated check key, which the catch below turns into an error flash.
                        var options = new CalibrationOptions
                        {
                            Mixtures = null,
                            MixturesIds = collection.CalibrationRunViewModel.Mixtures
                                .Where(m => m.IsSelected)
                                .Select(x => new Pair<Guid, List<string>>(x.Id, x.Concentrations.Where(y => y.IsSelected).Select(z => z.NameId).ToList())).ToArray(),
                            CalibrationChecks = collection.CalibrationRunViewModel.CalibrationChecks.ToDictionary(x => x.First, y => y.Third),
                            Formula = collection.CalibrationRunViewModel.Formula,
                            NumPoints = collection.CalibrationRunViewModel.NumPoints,
                            IsPartial = collection.CalibrationRunViewModel.IsPartialCalibration
                        };

                        // A partial calibration needs an existing current calibration for the
                        // chosen flow, looked up globally or per flow according to the calc
                        // options, and it must use the same formula.
                        if (collection.CalibrationRunViewModel.IsPartialCalibration)
                        {
                            var calcOptions = DbService.Option.SelectCalcOptions();
                            var currentCalibration = DbService.Calibration.SelectCurrentCalibration(collection.CalibrationRunViewModel.FlowNumber, calcOptions.IsGlobalCalibration);
                            if (currentCalibration == null)
                            {
                                ShowMessageError(Resources.Resources.FlashingCalibrationNoActiveCalibration);
                                return View(collection);
                            }

                            if (collection.CalibrationRunViewModel.Formula != (int)currentCalibration.Formula)
                            {
                                ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationFormulaeMismatch,
                                    FormulaNames.GetFormulaName(collection.CalibrationRunViewModel.Formula),
                                    FormulaNames.GetFormulaName(currentCalibration.Formula)));

                                return View(collection);
                            }
                        }

                        // Options are saved before any job is sent, so the jobs run with these
                        // settings; an early return above leaves the stored options unchanged.
                        DbService.Bridge.UpdateCalibrationOptions(options);
                    }

                    // Sends the same job CalibrationRunCount times with the action code and flow
                    // number; a count of zero or less sends nothing.
                    for (var i = 0; i < collection.CalibrationRunCount; ++i)
                    {
                        _transferClient.Send("has", "scheduler_runjob",
                            (uint)collection.CalibrationRunViewModel.ActionCode,
                            (uint)collection.CalibrationRunViewModel.FlowNumber);
                    }

                    ShowMessageSuccess(Resources.Resources.FlashingSettingsRunJobSuccessful);
                }
                catch (Exception e)
                {
                    ShowMessageError(e.Message);
                }
            }

            // Both a finished run and an invalid model state end here, so validation errors are
            // not shown in a view; only the early returns above render the form.
            return RedirectToAction("Index", "Verification", new { page = 1, tabnum = 4 });
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Measurement(VerificationToolsViewModel collection)
        {
            // Rebuilds the calibration and verification forms and completes the posted measurement
            // form, so the model carries the same lookups as on the Index page.
            var options = DbService.Option.SelectCalcOptions();
            var mixtures = DbService.Mixture.SelectActiveMixtures();
            collection.CalibrationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Calibrations, mixtures.ConvertAll(x => new MixtureViewModel(x, FlowNames)));
            collection.CalibrationRunCount = 3;
            collection.MeasurementRunViewModel.FlowNamesInstance = FlowNames;
            collection.MeasurementRunViewModel.ActionTypes = SchedulerRunActionTypes.Measurements;
            collection.MeasurementRunViewModel.VisibleActions = Options.Actions;
            collection.VerificationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Verifications);

            if (ModelState.IsValid)
            {
                try
                {
                    // Sends a single job carrying the measurement action code and flow number.
                    _transferClient.Send("has", "scheduler_runjob",
                        (uint)collection.MeasurementRunViewModel.ActionCode,
                        (uint)collection.MeasurementRunViewModel.FlowNumber);

                    ShowMessageSuccess(Resources.Resources.FlashingSettingsRunJobSuccessful);
                }
                catch (Exception e)
                {
                    ShowMessageError(e.Message);
                }
            }

            return RedirectToAction("Index", "Verification", new { page = 1, tabnum = 4 });
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Verification(VerificationToolsViewModel collection)
        {
            // Rebuilds the calibration and measurement forms and completes the posted verification
            // form with its lookups.
            var options = DbService.Option.SelectCalcOptions();
            var mixtures = DbService.Mixture.SelectActiveMixtures();
            collection.CalibrationRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Calibrations, mixtures.ConvertAll(x => new MixtureViewModel(x, FlowNames)));
            collection.CalibrationRunCount = 3;
            collection.MeasurementRunViewModel = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Measurements);
            collection.VerificationRunViewModel.ActionTypes = SchedulerRunActionTypes.Verifications;
            collection.VerificationRunViewModel.FlowNamesInstance = FlowNames;
            collection.VerificationRunViewModel.VisibleActions = Options.Actions;
            if (ModelState.IsValid)
            {
                try
                {
                    // Packs four values into one word: detector in bits 24 to 31, mixture in 16 to
                    // 23, number of mixtures in 8 to 15, flow in 0 to 7. Each must fit in 8 bits,
                    // as addition carries any excess into the next field. Example: 1, 2, 3, 4 give
                    // 0x01020304, which is 16909060.
                    var scheduler_data =
                        ((int)collection.VerificationRunViewModel.Detector << 24) +
                        ((int)collection.VerificationRunViewModel.Mixture << 16) +
                        (collection.VerificationRunViewModel.NumMixtures << 8) +
                        collection.VerificationRunViewModel.FlowNumber;

                    // The packed word takes the place of the flow number used by the other job
                    // actions.
                    _transferClient.Send("has", "scheduler_runjob",
                        (uint)collection.VerificationRunViewModel.ActionCode,
                        (uint)scheduler_data);

                    ShowMessageSuccess(Resources.Resources.FlashingSettingsRunJobSuccessful);
                }
                catch (Exception e)
                {
                    ShowMessageError(e.Message);
                }
            }

            return RedirectToAction("Index", "Verification", new { page = 1, tabnum = 4 });
        }
        
        [HttpGet]
        public ActionResult Details(Guid id, bool export = false)
        {
            // Loads one verification result by id; the export flag chooses between the HTML page
            // and a PDF download.
            var model = VerificationResultViewModel.Init(DbService.VerificationResult.SelectVerificationResultById(id));

            if (export)
            {
                // ViewBag.PDF is set before rendering so the Details view renders its PDF layout
                // into the HTML string.
                ViewBag.PDF = true;
                var htmlString = RenderRazorViewToString("~/Views/Verification/Details.cshtml", model);

                // Uses the same A4, print media, margin and fit settings as the Shewhart export.
                var converter = new SelectPdf.HtmlToPdf();
                converter.Options.CssMediaType = SelectPdf.HtmlToPdfCssMediaType.Print;
                converter.Options.PdfPageSize = SelectPdf.PdfPageSize.A4;
                converter.Options.MarginTop = 10;
                converter.Options.MarginBottom = 10;
                converter.Options.MarginLeft = 10;
                converter.Options.MarginRight = 10;
                converter.Options.AutoFitWidth = SelectPdf.HtmlToPdfPageFitMode.AutoFit;
                var baseUrl = $"{Request.Url.Scheme}://{Request.Url.Authority}{Url.Content("~")}";
                // File name uses the result's creation time as yyyy-MM-dd_HH_mm_ss followed by a
                // literal Z.
                var fileName = $"VerificationResult_{model.Created:yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'}.pdf";
                var pdf = converter.ConvertHtmlString(htmlString, baseUrl);

                return File(pdf.Save(), "application/pdf", fileName);
            }
            else
            {
                ViewBag.PDF = false;
                return View(model);
            }
        }

        [HttpGet]
        public ActionResult UpdateMonitoring()
        {
            // Builds only the status block of the page, with the same sensor filter and per-task
            // lists as Index, and returns it as the _IndexPartial partial view without the full
            // page model.
            var taskData = DbService.TaskData.SelectCurrentTasks();

            var homeViewModel = new HomeViewModel
            {
                IpAddress = "",
                DeviceMode = DbService.Bridge.SelectDeviceMode(),
                Chromatograms = null,
                Sensors = DbService.Sensor.SelectSensorsData().Where(x => x != null && x.CurrentErrorCode > 0).Select(x => new SensorDataViewModel(x)).ToList(),
                IsAutomationEnabled = true,
                AnalysisTimes = taskData.Select(x => x.AnalysisTime).ToList(),
                AnalysisStartedTimes = taskData.Select(x => x.AnalysisStartedTime).ToList(),
                AnalysingFlows = taskData.Select(x => x.AnalysingFlow < 0 ? "—" : FlowNames.GetName(x.AnalysingFlow)).ToList(),
                CurrentError = DbService.Bridge.SelectCurrentError(),
                CurrentActions = taskData.Select(x => x.CurrentAction).ToList(),
                CurrentDeviceTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds,
                CurrentStages = taskData.Select(x => x.CurrentStage).ToList(),
                CurrentChromatogramCounters = taskData.Select(x => x.CurrentChromatogramCounter).ToList(),

                PurgeTimes = taskData.Select(x => x.PurgeTime).ToList(),
                PurgeStartedTimes = taskData.Select(x => x.PurgeStartedTime).ToList(),
            };

            return PartialView("_IndexPartial", homeViewModel);
        }

        private ShewhartViewModel GetShewhartViewModel(DateTime dateFrom, DateTime dateTo, string nameId, int flowNumber)
        {
            // Widens the range to whole days: DateFrom becomes midnight of its day and DateTo
            // 23:59:59 of its day. Example: a dateTo of 10:30 on some day becomes 23:59:59 that
            // same day.
            var model = new ShewhartViewModel(ComponentNames, FlowNames)
            {
                FlowNumber = flowNumber,
                DateFrom = dateFrom.Date,
                DateTo = dateTo.Date.AddDays(1).AddSeconds(-1)
            };

            // Calibrations in the range for this flow; with no items there is nothing to chart and
            // callers receive null.
            var calibrations = DbService.Calibration.SelectCalibration(model.DateFrom, model.DateTo, model.FlowNumber, -1, -1, -1, 1, 1);
            if (calibrations.Items.Count == 0)
            {
                return null;
            }

            // With no component name given, charts the first coefficient of the first calibration
            // returned.
            if (string.IsNullOrWhiteSpace(nameId))
            {
                var calibration = DbService.Calibration.SelectCalibrationById(calibrations.Items[0].Id);
                model.NameId = calibration.Coefficients[0].NameId;
            }
            else
            {
                model.NameId = nameId;
            }

            // The first calibration's type chooses between linear and non-linear charts for the
            // whole range.
            if (calibrations.Items[0].CalibrationType == CalibrationType.Linear)
            {
                var initialCoefficient = DbService.Calibration.SelectInitialCoefficient(model.NameId, model.FlowNumber);
                // A linear chart needs a positive initial coefficient; a missing value counts as
                // -1 and fails. On failure an error flash is shown and the model is returned
                // without chart data.
                if (initialCoefficient.GetValueOrDefault(-1) > 0)
                {
                    // Data and Shewhart options are read only while ModelState is valid; otherwise
                    // null is passed and the chart gets no data.
                    model.SetDataXLinear(
                        ModelState.IsValid ? DbService.Calibration.SelectCoefficientLinear(model.DateFrom, model.DateTo, model.NameId, model.FlowNumber) : null,
                        initialCoefficient ?? 0.0,
                        ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null,
                        Options.NumberOfDigits);

                    model.SetDataRLinear(
                        ModelState.IsValid ? DbService.Calibration.SelectCoefficientRLinear(model.DateFrom, model.DateTo, model.NameId, model.FlowNumber) : null,
                        Options.NumberOfDigits);
                }
                else
                {
                    Flash.Error(Resources.Resources.FlashingError, Resources.Resources.FlashingAnalyzesShewhartCalibrationNoInit);
                }
            }
            else
            {
                // Non-linear charts need no initial coefficient and use the same ModelState rule
                // for reading data.
                model.SetDataXNonLinear(
                    ModelState.IsValid ? DbService.Calibration.SelectCoefficientNonLinear(model.DateFrom, model.DateTo, model.NameId, model.FlowNumber) : null,
                    ModelState.IsValid ? DbService.Option.SelectSchewhartOptions() : null,
                    Options.NumberOfDigits);

                model.SetDataRNonLinear(
                    ModelState.IsValid ? DbService.Calibration.SelectCoefficientRNonLinear(model.DateFrom, model.DateTo, model.NameId, model.FlowNumber) : null,
                    Options.NumberOfDigits); 
            }

            return model;
        }

        [HttpGet]
        [AllowAnonymous]
        public ActionResult GetVerificationData(Guid id)
        {
            // Serializes the view model of one result with Json.NET and returns it as a UTF-8 file
            // download named after the result id.
            var jsonData = JsonConvert.SerializeObject(VerificationResultViewModel.Init(DbService.VerificationResult.SelectVerificationResultById(id)));
            var byteArray = Encoding.UTF8.GetBytes(jsonData);
            return File(byteArray, "application/json", $"verification_{id}.json");
        }
    }
}
