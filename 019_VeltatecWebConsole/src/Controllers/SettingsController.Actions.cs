/*
 * Handles the admin settings pages for mixture concentrations, log file paths, system button
 * commands, injected error codes and the scheduler list. Concentration create, edit and delete
 * share one path: load the mixture, check that it exists and is not used, build before and after
 * snapshots, store them as an Intervention, write the change, send a silent notification, flash a
 * message and redirect to the mixture page. Button commands and error codes reach the running
 * system through _transferClient via SendMessage or SendSilentMessage, which report the outcome as
 * flash messages. DbService, FlowNames, ComponentNames and Flash are shared by every action here.
 */
using Veltatec.Communication;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using MvcFlash.Core.Extensions;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.UI;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController : BaseController
    {
        #region Actions - Concentration

        /// <summary>
        /// Adds a concentration only when the mixture exists, is not used, has no concentration
        /// with the same NameId yet, and the posted model is valid; any other case falls through to
        /// the error view.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ConcentrationCreate(MixtureConcentrationViewModel collection)
        {
            var mixture = DbService.Mixture.SelectMixtureById(collection.MixtureId);

            // The null check comes first so that IsUsed and Concentrations are never read from a
            // missing mixture. The NameId test allows each component name at most once per
            // mixture.
            if (mixture != null && !mixture.IsUsed && !mixture.Concentrations.Any(x => x.NameId == collection.NameId) && ModelState.IsValid)
            {
                // Both snapshots come from the same loaded mixture. Only newItem is changed
                // afterwards, to describe the state after the change, while oldItem is left as
                // loaded.
                var oldItem = MixtureViewModel.Init(mixture, FlowNames);
                var newItem = MixtureViewModel.Init(mixture, FlowNames);

                // Each created concentration gets a fresh Guid, and this same object is used for
                // both the audit snapshot and the database insert.
                var concentration = new MixtureConcentration
                {
                    Id = Guid.NewGuid(),
                    MixtureId = collection.MixtureId,
                    NameId = collection.NameId,
                    Concentration = collection.Concentration,
                    Uncertainty = collection.Uncertainty
                };

                // Null is passed for component names and existing items because this view model
                // only feeds the audit snapshot.
                newItem.Concentrations.Add(MixtureConcentrationViewModel.Init(concentration, null, null));

                // Serialization mode is switched on for both snapshots and for every concentration
                // inside them before they are stored in the Intervention.
                oldItem.SerializationMode = true;
                foreach (var conc in oldItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }
                newItem.SerializationMode = true;
                foreach (var conc in newItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }

                // The user field combines the login name and the client IP through UserNameString.
                var intervention = new Intervention
                {
                    InterventionCode = InterventionCode.Code302_2_2,
                    OldObjectValue = oldItem,
                    NewObjectValue = newItem,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress(null))
                };
                // The audit record is inserted before the concentration is written, so if the
                // write throws, the intervention is already stored.
                DbService.Intervention.InsertIntervention(intervention);

                DbService.MixtureConcentration.CreateMixtureConcentration(concentration);

                // If sending fails, SendSilentMessage flashes the exception text, but the success
                // flash below is still added and the redirect still happens.
                SendSilentMessage("send_intervention", 1);

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

                return RedirectToAction("MixtureEdit", new { id = concentration.MixtureId });
            }

            // if we got this far, something failed...
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            // The failure path refills the data the view needs; ExistingItems can only be filled
            // when the mixture was found.
            collection.ComponentNamesInstance = ComponentNames;
            if (mixture != null)
            {
                collection.ExistingItems = mixture.Concentrations.Select(x => x.NameId);
            }

            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ConcentrationEdit(Guid id)
        {
            // Loads the concentration and then its mixture, so that the form can list the
            // component names the mixture already uses.
            var concentration = DbService.MixtureConcentration.SelectMixtureConcentrationById(id);
            var mixture = DbService.Mixture.SelectMixtureById(concentration.MixtureId);

            var model = MixtureConcentrationViewModel.Init(concentration, ComponentNames, mixture.Concentrations.Select(x => x.NameId));

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ConcentrationEdit(Guid id, MixtureConcentrationViewModel collection)
        {
            var mixture = DbService.Mixture.SelectMixtureById(collection.MixtureId);

            // The duplicate test skips the concentration being edited. For example, keeping NameId
            // 5 on concentration A passes, but switching A to a NameId held by concentration B
            // fails.
            if (mixture != null && !mixture.IsUsed && !mixture.Concentrations.Any(x => x.NameId == collection.NameId && x.Id != collection.Id) && ModelState.IsValid)
            {
                var oldItem = MixtureViewModel.Init(mixture, FlowNames);
                var newItem = MixtureViewModel.Init(mixture, FlowNames);

                var concentration = new MixtureConcentration
                {
                    Id = collection.Id,
                    MixtureId = collection.MixtureId,
                    NameId = collection.NameId,
                    Concentration = collection.Concentration,
                    Uncertainty = collection.Uncertainty
                };

                // The edited entry is replaced by removing it by Id and appending the new version,
                // so in newItem it moves to the end of the list.
                newItem.Concentrations = newItem.Concentrations.Where(x => x.Id != collection.Id).ToList();
                newItem.Concentrations.Add(MixtureConcentrationViewModel.Init(concentration, null, null));

                oldItem.SerializationMode = true;
                foreach (var conc in oldItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }
                newItem.SerializationMode = true;
                foreach (var conc in newItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }

                var intervention = new Intervention
                {
                    InterventionCode = InterventionCode.Code302_2_2,
                    OldObjectValue = oldItem,
                    NewObjectValue = newItem,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress(null))
                };
                DbService.Intervention.InsertIntervention(intervention);

                // The update is keyed by the posted Id and not by the route id parameter.
                DbService.MixtureConcentration.UpdateMixtureConcentration(concentration);

                SendSilentMessage("send_intervention", 1);

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

                return RedirectToAction("MixtureEdit", new { id = collection.MixtureId });
            }

            // if we got this far, something failed...
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            collection.ComponentNamesInstance = ComponentNames;
            if (mixture != null)
            {
                collection.ExistingItems = mixture.Concentrations.Select(x => x.NameId);
            }

            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ConcentrationDelete(Guid id)
        {
            // Shows a confirmation page; nothing changes until the POST.
            var concentration = DbService.MixtureConcentration.SelectMixtureConcentrationById(id);
            var model = MixtureConcentrationViewModel.Init(concentration, null, null);

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ConcentrationDelete(Guid id, MixtureConcentrationViewModel collection)
        {
            var mixture = DbService.Mixture.SelectMixtureById(collection.MixtureId);

            // Unlike create and edit, deletion does not check ModelState; it needs only an
            // existing mixture that is not used.
            if (mixture != null && !mixture.IsUsed)
            {
                var oldItem = MixtureViewModel.Init(mixture, FlowNames);
                var newItem = MixtureViewModel.Init(mixture, FlowNames);
                // The after snapshot is the mixture without the concentration whose Id was posted.
                newItem.Concentrations = newItem.Concentrations.Where(x => x.Id != collection.Id).ToList();

                oldItem.SerializationMode = true;
                foreach (var conc in oldItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }
                newItem.SerializationMode = true;
                foreach (var conc in newItem.Concentrations)
                {
                    conc.SerializationMode = true;
                }

                var intervention = new Intervention
                {
                    InterventionCode = InterventionCode.Code302_2_2,
                    OldObjectValue = oldItem,
                    NewObjectValue = newItem,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress(null))
                };
                DbService.Intervention.InsertIntervention(intervention);

                DbService.MixtureConcentration.DeleteMixtureConcentrationById(collection.Id);

                SendSilentMessage("send_intervention", 1);

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            }
            else
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }

            // Both branches return to the mixture's edit page, so the outcome is visible only as a
            // flash message.
            return RedirectToAction("MixtureEdit", new { id = collection.MixtureId });
        }

        #endregion

        #region Actions - Log

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Log()
        {
            // Loads the stored log options and shows them as the form.
            var logOptions = DbService.Option.SelectLogOptions();
            var model = LogViewModel.Init(logOptions);
            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Log(LogViewModel collection)
        {
            if (ModelState.IsValid)
            {
                // The three file paths are copied directly from the form into a new LogOptions
                // that replaces the stored options.
                var logOptions = new LogOptions()
                {
                    FilePathWeb = collection.FilePathWeb,
                    FilePathBot = collection.FilePathBot,
                    FilePathVeltatec = collection.FilePathVeltatec
                };

                DbService.Option.UpdateLogOptions(logOptions);

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            }
            else
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }

            // The view is returned directly instead of redirecting, so the form keeps showing the
            // posted values.
            return View(collection);
        }


        #endregion

        #region Actions - Buttons

        /// <summary>
        /// Shows a confirmation page for a system command; operators may view it. An id that
        /// matches no case leaves the description as an empty string.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin, operator")]
        public ActionResult ButtonAction(string id)
        {
            string action = "";
            switch (id)
            {
                case "RebootSystem":
                    action = Resources.Resources.SettingsVmButtonActionRebootSystem;
                    break;
                case "PowerOffSystem":
                    action = Resources.Resources.SettingsVmButtonActionPowerOffSystem;
                    break;
                case "SchedulerClearJobs":
                    action = Resources.Resources.SettingsVmButtonActionSchedulerClearJobs;
                    break;
                case "DumpDatabase":
                    action = Resources.Resources.SettingsVmButtonActionDumpDatabase;
                    break;
                case "ClearError":
                    action = Resources.Resources.SettingsVmButtonActionClearError;
                    break;
                case "RebootMapper":
                    action = Resources.Resources.SettingsVmButtonActionRebootMapper;
                    break;
                case "SendError":
                    // These two ids have their own pages, so they redirect instead of showing the
                    // generic confirmation.
                    return RedirectToAction("SendError");
                case "SchedulerRunJob":
                    return RedirectToAction("SchedulerRunJob");
            }

            var buttonActionViewModel = new ButtonActionViewModel(id, action);

            return View(buttonActionViewModel);
        }

        /// <summary>
        /// Only admins may post a command. The value comes from the form field "Action"; an unknown
        /// value sends nothing, shows no flash and just redirects to Index.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ButtonAction(FormCollection collection)
        {
            if (ModelState.IsValid)
            {
                // Each case sends its own command string. DumpDatabase is the only case that uses
                // a different success message.
                switch (collection.Get("Action"))
                {
                    case "RebootSystem":
                        SendMessage("sys_reboot", Resources.Resources.FlashingSettingsButtonActionSuccessful, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                    case "PowerOffSystem":
                        SendMessage("sys_poweroff", Resources.Resources.FlashingSettingsButtonActionSuccessful, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                    case "SchedulerClearJobs":
                        SendMessage("scheduler_clear", Resources.Resources.FlashingSettingsButtonActionSuccessful, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                    case "DumpDatabase":
                        SendMessage("dump_database", Resources.Resources.FlashingSettingsDumpSuccess, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                    case "ClearError":
                        SendMessage("clean_error", Resources.Resources.FlashingSettingsButtonActionSuccessful, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                    case "RebootMapper":
                        SendMessage("mapper_reboot", Resources.Resources.FlashingSettingsButtonActionSuccessful, Resources.Resources.FlashingSettingsButtonActionError);
                        break;
                }
            }

            return RedirectToAction("Index");
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SendError()
        {
            var model = new SendErrorViewModel();
            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SendError(SendErrorViewModel collection)
        {
            if (ModelState.IsValid)
            {
                // The five-digit remainder is the code itself and the threshold picks its source:
                // 100089 becomes code 89 of type BusyBoxError, while 200089 becomes code 89 of
                // type VeltatecAppError. Any input below 200000 counts as BusyBoxError.
                var errorCode = collection.ErrorCode % 100000;
                var errorType = collection.ErrorCode<200000 ? ErrorMessageType.BusyBoxError : ErrorMessageType.VeltatecAppError;
                var error = new ErrorMessage()
                {
                    ErrorType = errorType,
                    ErrorCode = (ushort) errorCode
                };
                // The error is stored before the message is sent, so it is logged even when
                // sending fails.
                DbService.ErrorMessage.InsertLog(error);

                var msg = "send_error";
                var success = Resources.Resources.FlashingSettingsButtonActionSuccessful;
                var err = Resources.Resources.FlashingSettingsButtonActionError;
                // The extra parameter is 1 only for BusyBoxError codes 89 and 1001. For example,
                // input 100089 sends 1, while 200089 (type VeltatecAppError) sends 0.
                uint param = (uint)((errorType==ErrorMessageType.BusyBoxError && (errorCode == 89 || errorCode == 1001)) ? 1 : 0);
                SendMessage(msg, success, err, param);
            }

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Sends the command to the "has" target and shows the success text if Send returns. Any
        /// exception is caught and only the given error text is shown, without the exception
        /// details.
        /// </summary>
        private void SendMessage(string message, string success, string error, uint wParam = 0, uint lParam = 0)
        {
            try
            {
                _transferClient.Send("has", message, wParam, lParam);
                ShowMessageSuccess(success);
            }
            catch (Exception)
            {
                ShowMessageError(error);
            }
        }

        /// <summary>
        /// Reports nothing on success; on failure it flashes the exception's own message. Callers
        /// add their own success flash.
        /// </summary>
        private void SendSilentMessage(string message, uint wParam = 0, uint lParam = 0)
        {
            try
            {
                _transferClient.Send("has", message, wParam, 0);
            }
            catch (Exception ex)
            {
                ShowMessageError(ex.Message);
            }
        }

        /// <summary>
        /// With no message, the text falls back to the settings-updated resource.
        /// </summary>
        private void ShowMessageSuccess(string message = null)
        {
            if (message == null)
            {
                message = Resources.Resources.FlashingSettingsUpdated;
            }
            Flash.Success(Resources.Resources.FlashingSuccess, message);
        }

        /// <summary>
        /// With no message, the text falls back to the settings-not-changed resource.
        /// </summary>
        private void ShowMessageError(string message = null)
        {
            if (message == null)
            {
                message = Resources.Resources.FlashingSettingsNotChanged;
            }
            Flash.Error(Resources.Resources.FlashingError, message);
        }

        private void ShowMessageWarning(string message)
        {
            Flash.Warning(Resources.Resources.FlashingWarning, message);
        }

        #endregion

        #region Actions - Scheduler

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Scheduler()
        {
            // Non-sequential entries come before sequential ones (false sorts first), then entries
            // are ordered by the low eight bits of FlowNumber, for example 258 & 255 = 2, then
            // active before inactive. ToList is needed because ConvertAll is a List method.
            var items = DbService.Scheduler.SelectScheduler()
                .OrderBy(x => x.IsSequential).ThenBy(y => y.FlowNumber & 255).ThenByDescending(z => z.IsActive)
                .ToList()
                .ConvertAll(x => new SchedulerViewModel(x, FlowNames, Options.Actions, null));

            ViewBag.IsSequentialMode = DbService.Option.SelectStartupOptions().IsSequentialMode;

            // A negative value means there is no last sequence flow, and a dash is shown in its
            // place.
            var lastSeqFlow = DbService.Bridge.SelectLastSequenceFlow();
            if (lastSeqFlow >= 0) {
                ViewBag.LastSequenceFlow = FlowNames.GetName(lastSeqFlow);
            }
            else {
                ViewBag.LastSequenceFlow = "—";
            }

            return View(items);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SchedulerResetSequence()
        {
            // The reset command is sent with both parameters at zero. The success flash is added
            // even if the send failed and already flashed an error.
            SendSilentMessage("scheduler_resetsequence");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            return RedirectToAction("Scheduler");
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SchedulerCreate(bool isSequential = false)
        {
            // Only active mixtures are offered, and the query flag presets whether the new entry
            // is sequential.
            var mixtures = DbService.Mixture.SelectActiveMixtures();
            var model = new SchedulerViewModel(FlowNames, Options.Actions,
                mixtures.ConvertAll(x => new MixtureViewModel(x, FlowNames))) {IsSequential = isSequential};

            return View(model);
        }

        #endregion
    }
}
