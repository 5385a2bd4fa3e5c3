/*
 * Serves the console's live status page, both the full view and the partial that reloads, and lets
 * admins and operators switch automation on or off. The status model is built from current task
 * rows, the last chromatogram of each configured flow, sensor errors, device mode and the current
 * error. A change to automation is written as an intervention before the startup options are
 * updated, and then the transfer client is sent a notice of both.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Mvc;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Models.ViewModels;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// The live status page: automation, device mode, current error, running tasks, sensor
    /// alerts and the last chromatogram of each shown flow.
    /// </summary>
    public class HomeController : BaseController
    {
        /// <summary>
        /// Used to notify the other side after startup options change.
        /// </summary>
        private readonly ITransferClient _transferClient;

        public HomeController(IDbService dbService, ITransferClient transferClient) : base(dbService)
        {
            _transferClient = transferClient;
        }

        /// <summary>
        /// Both status views allow anonymous access, so the page can be shown before sign-in.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Index()
        {
            return View(GetHomeViewModel());
        }

        /// <summary>
        /// The status block alone, which the page reloads every WebOptions.HomeRefreshRate seconds.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult IndexPartial()
        {
            return PartialView("_IndexPartial", GetHomeViewModel());
        }

        [HttpGet]
        [Authorize(Roles = "admin, operator")]
        public ActionResult ToggleAutomation(bool isAutomationEnabled)
        {
            // Nothing is written or sent when the requested state equals the stored one.
            var options = DbService.Option.SelectStartupOptions();
            if (options.IsAutomationEnabled != isAutomationEnabled)
            {
                // The intervention records old and new as 0 or 1 and the user as "name (address)",
                // using the first forwarded client address when there is one.
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionCode = InterventionCode.StartupIsAutomationEnabled /*Изменение флага IsAutomationEnabled*/,
                    OldValue = options.IsAutomationEnabled ? 1 : 0,
                    NewValue = isAutomationEnabled ? 1 : 0,
                    InterventionValueType = InterventionValueType.Int,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
                options.IsAutomationEnabled = isAutomationEnabled;
                DbService.Option.UpdateStartupOptions(options);
                // The startup-update notice goes out before the intervention notice, and both only
                // after the database holds the new value.
                _transferClient.Send("has", "update_startup");
                _transferClient.Send("has", "send_intervention");
            }
            return RedirectToAction(nameof(Index));
        }

        /// <summary>
        /// Builds one status snapshot from several separate database reads.
        /// </summary>
        private HomeViewModel GetHomeViewModel()
        {
            // One row per running task; the per-task lists below are built in the same row order,
            // so index i of each list describes the same task.
            var taskData = DbService.TaskData.SelectCurrentTasks();
            // Asks for the last chromatogram of each flow key in FlowNames; entries can be null
            // and are checked before use.
            var chromatograms = DbService.Chromatogram.SelectLastChromatograms(FlowNames.GetList().Select(x => x.Key).ToArray());
            // IpAddress lists the host's IPv4 addresses other than loopback. A negative
            // AnalysingFlow shows as a dash. Only sensors with an error code above zero are
            // listed. CurrentDeviceTime is in Unix seconds, UTC.
            return new HomeViewModel
            {
                IpAddress = string.Join(", ", Dns.GetHostAddresses(Dns.GetHostName())
                    .Where(x => x.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(x))),
                DeviceMode = DbService.Bridge.SelectDeviceMode(),
                Chromatograms = chromatograms.Select(chromatogram =>
                {
                    // With HideGroupedComponents set, peaks whose NameId belongs to a component
                    // group of that flow are removed from the loaded chromatogram itself.
                    if (chromatogram != null && Options.HideGroupedComponents)
                    {
                        var groupedPeaks = DbService.ComponentGroup.SelectGroupedComponents(chromatogram.FlowNumber);
                        chromatogram.Peaks = chromatogram.Peaks.Where(x => !groupedPeaks.Contains(x.NameId)).ToList();
                    }
                    // Init can yield null (the result is checked), and a null entry stays in the
                    // list.
                    var model = ChromatogramViewModel.Init(chromatogram, ComponentNames, FlowNames);
                    if (model != null)
                        model.Properties = model.Properties.Where(x => Options.Properties.Contains(x.NameId))
                            .OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();
                    // Properties are limited to those in Options.Properties and ordered by
                    // position there; with Options.Properties = [B, A], A follows B.
                    return model;
                }).ToList(),
                Sensors = DbService.Sensor.SelectSensorsData().Where(x => x != null && x.CurrentErrorCode > 0).Select(x => new SensorDataViewModel(x)).ToList(),
                IsAutomationEnabled = DbService.Option.SelectStartupOptions().IsAutomationEnabled,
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
        }
    }
}
