/*
 * Admin-only actions of the settings controller that create a scheduled job from the submitted
 * form and load an existing job back into the edit form. SchedulerCreate checks the model, then
 * the sequential-flow rule, then action-specific rules, and builds a Scheduler row whose
 * FlowNumber and Parameters depend on the action. It writes an audit Intervention before creating
 * the job and then sends two silent messages. Calibration jobs store only mixture IDs and chosen
 * concentration NameIds in CalibrationOptions. SchedulerEdit reads those IDs back and rebuilds the
 * mixture list from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using Newtonsoft.Json.Linq;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController
    {
        #region Scheduler


        // POST: Settings/SchedulerCreate
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SchedulerCreate(SchedulerViewModel collection)
        {

            // Filled in before any check because every early return re-renders this same model,
            // and the view needs the flow names and action list to draw its selectors.
            collection.FlowNamesInstance = FlowNames;
            collection.VisibleActions = Options.Actions;

            if (!ModelState.IsValid)
            {
                // Invalid model state only shows a flash message and redisplays the form; nothing
                // is read from or written to the database.
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return View(collection);
            }

            try
            {
                if (collection.IsSequential)
                {
                    // Sequential jobs store the flow in the low byte of FlowNumber, because
                    // verification jobs pack detector, mixture and channel into the upper
                    // bytes. The mask compares only that low byte with the flow being created, so
                    // two sequential jobs can never share a flow.
                    var maxSeqFlowNum = DbService.Scheduler.SelectScheduler()
                        .Where(x => x.IsSequential)
                        .Select(y => y.FlowNumber & 0xFF);

                    // Only the low byte of each stored number is compared. For example, a stored
                    // verification value 0x01020303 masks to 3, so creating sequential flow 3 is
                    // rejected.
                    if (maxSeqFlowNum.Contains(collection.FlowNumber))
                    {
                        ShowMessageError(Resources.Resources.FlashingSettingsSchedulerSequentialDuplicateFlow);
                        return View(collection);
                    }
                }

                // Left unassigned here; each switch branch, including default, assigns it before
                // it is used below.
                Scheduler scheduler;

                SchedulerViewModel oldValue;

                switch (collection.ActionCode)
                {
                    case SchedulerAction.Calibration:
                        {
                            var checkedMixtures = collection.Mixtures.Where(x => x.IsSelected).ToArray();

                            // A calibration needs at least one checked mixture; with none, Max
                            // below would also throw on the empty array.
                            if (checkedMixtures.Length < 1)
                            {
                                ShowMessageError(Resources.Resources.FlashingCalibrationNoSelectedMixtures);
                                return View(collection);
                            }

                            #region Mixtures Validation
                            //Валидация холостых смесей
                            int maxMixNum = checkedMixtures.Max(x => x.IsActive);

                            // Duplicate names found in group 1 go to errorIdle; those found in any
                            // higher group go to errorComponent.
                            string errorIdle = "", errorComponent = "";
                            var mixturePeaks = new List<string[]>();

                            // Groups checked mixtures by their IsActive value, 1 up to the
                            // largest, and adds one entry to mixturePeaks per k even when no
                            // mixture has that value.
                            for (int k = 1; k <= maxMixNum; k++)
                            {
                                var mixtures = checkedMixtures.Where(x => x.IsSelected && x.IsActive == k)
                                    .SelectMany(x => x.Concentrations.Where(z => z.IsSelected ).Select(z => z.Name))
                                    .GroupBy(y => y, x => x);

                                mixturePeaks.Add(mixtures.Select(g => g.Key).ToArray());
                                // Names selected in more than one mixture of the same group. For
                                // example, if group 2 holds mixtures {X, Y} and {X}, this gives
                                // [X] and errorComponent becomes "2: X".
                                var equalizedPeaks = mixtures.Where(g => g.Count() > 1).Select(g => g.Key).ToList();

                                if (equalizedPeaks.Count > 0)
                                {
                                    if (k > 1)
                                    {
                                        errorComponent += $"{k}: " + string.Join(", ", equalizedPeaks);
                                        if (k < maxMixNum)
                                            errorComponent += $"; ";
                                    }
                                    else
                                        errorIdle += $"{k}: " + string.Join(", ", equalizedPeaks);
                                }
                            }

                            // A repeated component in any group above 1 is always rejected,
                            // whatever the formula.
                            if (!string.IsNullOrEmpty(errorComponent))
                            {
                                ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationDoubleComponentsGt1, errorComponent));
                                return View(collection);
                            }

                            // A repeated component in group 1 is accepted only when Formula equals
                            // 28; otherwise the message names the R28 formula.
                            if (!string.IsNullOrEmpty(errorIdle) && collection.Formula != 28)
                            {
                                ShowMessageError(string.Format(
                                    Resources.Resources.FlashingCalibrationDoubleComponents,
                                    errorIdle, FormulaNames.GetFormulaName(CalibrationFormula.R28)));
                                return View(collection);
                            }

                            // Если калибруемые концентрации в выбранных холостых смесях не совпадают, возвращается ошибка
                            string[] allPeaks = mixturePeaks.SelectMany(x => x).Distinct().ToArray();
                            // Each group's names are a subset of the union, so equal lengths mean
                            // equal sets. For example, groups [X, Y] and [X] give a union of two,
                            // and the second group fails. An empty group left by a gap in IsActive
                            // values also fails unless every group is empty.
                            if (mixturePeaks.Any(x => x.Length != allPeaks.Length))
                            {
                                // Builds a message that lists each group as "k: names" on its own
                                // line, starting with a line break.
                                string error = Environment.NewLine;

                                for (int k = 0; k < mixturePeaks.Count; k++)
                                {
                                    error += $"{k + 1}: " + string.Join(", ", mixturePeaks[k]);
                                    if (k < mixturePeaks.Count - 1)
                                        error += Environment.NewLine;
                                }

                                ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationMixtureMismatch,
                                    error));
                                return View(collection);
                            }
                            #endregion

                            // Mixtures stays null; only each mixture Id and the NameIds of its
                            // selected concentrations are saved, and SchedulerEdit reloads the
                            // full mixtures from those IDs. ToDictionary throws on a repeated
                            // First key, and the catch below handles that.
                            CalibrationOptions calibrationOptions = new CalibrationOptions
                            {
                                Mixtures = null,
                                MixturesIds = checkedMixtures.Where(m => m.IsSelected == true).Select(x => new Pair<Guid, List<string>>(
                                    x.Id, x.Concentrations.Where(y => y.IsSelected == true).Select(z => z.NameId).ToList()))
                                    .ToArray(),
                                CalibrationChecks = collection.CalibrationChecks.ToDictionary(x => x.First, y => y.Third),
                                Formula = collection.Formula,
                                NumPoints = collection.NumPoints,
                                IsPartial = collection.IsPartialCalibration
                            };

                            // A partial calibration must extend the flow's current calibration. It
                            // is refused when no current calibration exists or when its formula
                            // differs from the one chosen.
                            if (collection.IsPartialCalibration)
                            {
                                var calcOptions = DbService.Option.SelectCalcOptions();
                                var latestCalibration =
                                    DbService.Calibration.SelectCurrentCalibration(collection.FlowNumber, calcOptions.IsGlobalCalibration);
                                if (latestCalibration == null)
                                {
                                    ShowMessageError(Resources.Resources.FlashingCalibrationNoActiveCalibration);
                                    return View(collection);
                                }

                                if (collection.Formula != (int)latestCalibration.Formula)
                                {
                                    ShowMessageError(string.Format(
                                        Resources.Resources.FlashingCalibrationFormulaeMismatch,
                                        FormulaNames.GetFormulaName(collection.Formula),
                                        FormulaNames.GetFormulaName(latestCalibration.Formula)));
                                    return View(collection);
                                }
                            }

                            // Создание новой задачи
                            scheduler = new Scheduler
                            {
                                Id = Guid.NewGuid(),
                                IsActive = collection.IsActive,
                                IsSequential = collection.IsSequential,
                                SecondStr = collection.SecondStr,
                                MinuteStr = collection.MinuteStr,
                                HourStr = collection.HourStr,
                                DayOfMonthStr = collection.DayOfMonthStr,
                                MonthStr = collection.MonthStr,
                                DayOfWeekStr = collection.DayOfWeekStr,
                                ActionCode = collection.ActionCode,
                                FlowNumber = collection.FlowNumber,
                                Parameters = calibrationOptions,
                            };

                            break;
                        }
                    // Both verification actions pack detector, mixture, channel and flow into one
                    // int, one byte each, from high to low. For example, detector 1, mixture 2,
                    // channel 3 and flow 4 give 0x01020304 = 16909060. Because the parts are
                    // added, each must fit in its byte for the low byte to still read as the flow.
                    case SchedulerAction.VerificationPGH10001:
                    case SchedulerAction.VerificationPGH10001Demo:
                        {
                            scheduler = new Scheduler
                            {
                                Id = Guid.NewGuid(),
                                IsActive = collection.IsActive,
                                IsSequential = collection.IsSequential,
                                SecondStr = collection.SecondStr,
                                MinuteStr = collection.MinuteStr,
                                HourStr = collection.HourStr,
                                DayOfMonthStr = collection.DayOfMonthStr,
                                MonthStr = collection.MonthStr,
                                DayOfWeekStr = collection.DayOfWeekStr,
                                ActionCode = collection.ActionCode,
                                FlowNumber = ((int)collection.Detector << 24) + ((int)collection.Mixture << 16) +
                                                             (collection.ChannelNum << 8) + collection.FlowNumber
                            };
                            break;
                        }
                    // Every other action stores the plain flow number and no Parameters, so
                    // SchedulerEdit treats it as a job without stored mixtures.
                    default:
                        {
                            scheduler = new Scheduler
                            {
                                Id = Guid.NewGuid(),
                                IsActive = collection.IsActive,
                                IsSequential = collection.IsSequential,
                                SecondStr = collection.SecondStr,
                                MinuteStr = collection.MinuteStr,
                                HourStr = collection.HourStr,
                                DayOfMonthStr = collection.DayOfMonthStr,
                                MonthStr = collection.MonthStr,
                                DayOfWeekStr = collection.DayOfWeekStr,
                                ActionCode = collection.ActionCode,
                                FlowNumber = collection.FlowNumber
                            };
                            break;
                        }
                }


                // Despite its name, this holds the new job, turned into a view model in
                // serialization mode so the audit record keeps the values as entered.
                oldValue = SchedulerViewModel.Init(scheduler, FlowNames, Options.Actions);
                oldValue.SerializationMode = true;

                // The audit record names the signed-in user and the client IP address through
                // UserNameString, and it is inserted before the job itself.
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionCode = InterventionCode.DataBaseNewValue,
                    NewObjectValue = oldValue,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                DbService.Scheduler.CreateScheduler(scheduler);

                // Sent only after both inserts succeed; an exception in either insert skips both
                // messages.
                SendSilentMessage("scheduler_update");
                SendSilentMessage("send_intervention");

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                // On success it redirects to the scheduler list instead of rendering, so a browser
                // refresh does not post the form again.
                return RedirectToAction(nameof(Scheduler));
            }
            catch (Exception e)
            {
                // Any exception, including a duplicate calibration-check key or a failed insert,
                // is only logged; no error flash is set, and control falls through to redisplay
                // the form.
                WebApplication.WriteErrorLog(Source, e);
            }

            return View(collection);
        }

        // GET: Settings/SchedulerEdit
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SchedulerEdit(Guid id)
        {
            // The job is used below without a null check, so an unknown id makes the first member
            // access throw.
            var scheduler = DbService.Scheduler.SelectSchedulerById(id);

            List<MixtureViewModel> mixtures = null;

            // No Parameters means a job without stored calibration options, so every active
            // mixture is offered for selection.
            if (scheduler.Parameters == null)
                mixtures = DbService.Mixture.SelectActiveMixtures()
                    .ConvertAll(x => new MixtureViewModel(x, FlowNames));
            else
            {
                // Parameters comes back as a JSON object and is converted to CalibrationOptions;
                // any other runtime type makes the cast throw.
                var calOpt = ((JObject)scheduler.Parameters).ToObject<CalibrationOptions>();

                // Fills the Mixtures field that SchedulerCreate left null, with one database
                // lookup for each stored mixture ID, and keeps the stored NameId list beside each
                // mixture.
                calOpt.Mixtures = calOpt.MixturesIds.Select(x =>
                    new Pair<Mixture, List<string>>(DbService.Mixture.SelectMixtureById(x.First),
                        x.Second)).ToArray();

                mixtures = new List<MixtureViewModel>();
                foreach (var m in calOpt.Mixtures)
                {
                    // Only the mixtures saved with the job are shown, and each is marked selected.
                    var view = MixtureViewModel.Init(m.First, FlowNames);
                    view.IsSelected = true;
                    foreach (var con in view.Concentrations)
                    {
                        // A concentration is selected only if its NameId was saved, so ones added
                        // to the mixture later appear unselected.
                        if (m.Second.Contains(con.NameId))
                            con.IsSelected = true;
                        else
                            con.IsSelected = false;
                    }

                    mixtures.Add(view);
                }

            }


            // The edit model is built from the stored job plus the mixture list prepared above,
            // either every active mixture or only the saved ones.
            var scvm = SchedulerViewModel.Init(scheduler, FlowNames, Options.Actions, mixtures);

            return View(scvm);
        }
        #endregion
    }
}
