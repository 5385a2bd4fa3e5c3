/*
 * Serves the admin and operator pages for scheduled tasks, report options, the SchewhartOptions
 * criteria and relative response factor tables. Each POST action puts the lookup lists back on the
 * posted model, validates it, writes through DbService, and then either redirects or returns the
 * same view with a flash message from ShowMessageError or ShowMessageSuccess. Changes to tasks and
 * response tables are first recorded as an Intervention holding old and new view models with
 * SerializationMode switched on. The change is then stored and announced with SendSilentMessage.
 * Verification tasks pack detector, mixture and channel into the upper bytes of FlowNumber, and
 * the sequential-task check relies on that layout.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using Veltatec.WebConsole.Models;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using NPoco;
using Newtonsoft.Json;
using Page = NPoco.Page<Veltatec.DataBase.Models.RelativeResponseTable>;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Контроллер для работы с настройками
    /// </summary>
    public partial class SettingsController : BaseController
    {
        /// <summary>
        /// Обновление настроек планировщика заданий
        /// </summary>
        /// <param name="id">Уникальный идентификатор задачи</param>
        /// <param name="collection">Зона постоянного хранения данных о задачах, соответствующих форме
        /// [HttpPost] Scheduler.cshtml</param>
        /// <returns>Результат обработки запроса клиента и последующего обращения к представлению [RedirectToAction]
        /// и/или выборки подходящей страницы [HomeInfo][SchedulerEdit]
        /// <response code="200">Страница с информацией о текущей задаче</response>
        /// <response code="401">Пользователь не авторизован</response>
        /// <response code="302">Редирект на страницу со списком задач</response>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SchedulerEdit(Guid id, SchedulerViewModel collection)
        {
            // The flow names and visible actions are put back on the posted model before
            // validation because every failure path below returns View(collection), and the
            // redisplayed form draws its flow and action choices from them.
            collection.FlowNamesInstance = FlowNames;
            collection.VisibleActions = Options.Actions;
            if (ModelState.IsValid)
            {
                if (collection.IsSequential)
                {
                    // проверка на дублирование потоков среди последовательных задач
                    int[] res = DbService.Scheduler.SelectScheduler()
                        .Where(x => x.IsSequential && x.Id != collection.Id)
                        .Select(y => y.FlowNumber & 0xff)
                        .ToArray();
                    // Stored flow numbers are masked to their low byte because verification tasks
                    // keep detector, mixture and channel above it. For example, detector 1,
                    // mixture 2, channel 3 and flow 4 is stored as 0x01020304, which masks to 4,
                    // so it clashes with any other sequential task on flow 4. The task being
                    // edited is excluded by Id, so saving it again does not match itself.
                    if (res.Contains(collection.FlowNumber))
                    {
                        ShowMessageError(Resources.Resources.FlashingSettingsSchedulerSequentialDuplicateFlow);
                        return View(collection);
                    }
                }
                Scheduler scheduler;
                // Calibration batching is the only branch that validates mixture groups and builds
                // CalibrationOptions. The verification and default branches only copy the schedule
                // fields and the flow number.
                if (collection.ActionCode == SchedulerAction.CalibrationBatching)
                {
                    // IsActive is used here as an integer group number for a mixture, and the loop
                    // below visits groups 1..iMaxMix. With no mixture selected, the form comes back
                    // with the message of the calibration create action.
                    if (!collection.Mixtures.Any(x => x.IsSelected))
                    {
                        ShowMessageError(Resources.Resources.FlashingCalibrationNoSelectedMixtures);
                        return View(collection);
                    }
                    // Max never sees an empty sequence here because the check above guarantees at
                    // least one selected mixture. If every selected mixture has a group number of
                    // 0 or less, iMaxMix is not positive, the loop is skipped, and
                    // concentrationCheck stays empty, so the later mismatch check passes.
                    int iMaxMix = collection.Mixtures.Where(x => x.IsSelected).Max(x => x.IsActive);

                    string sepTitle = "";
                    string sepMsg = "";
                    List<string[]> concentrationCheck = new List<string[]>();
                    for (int i = 1; i <= iMaxMix; ++i)
                    {
                        // For group i, this gathers the names of the selected concentrations of
                        // every selected mixture in that group and groups equal names. A key with
                        // more than one element means two mixtures of the same group supply the
                        // same component. For example, if A and B are both in group 1, A selecting
                        // CH4 and C2H6 and B selecting CH4, the result is CH4 (2) and C2H6 (1).
                        var res = collection.Mixtures
                            .Where(x => x.IsSelected && x.IsActive == i)
                            .SelectMany(x => x.Concentrations
                                .Where(y => y.IsSelected)
                                .Select(z => z.Name))
                            .GroupBy(x => x);
                        // Only the distinct names of each group are kept, at index i-1, for the
                        // cross-group comparison further down. A group number that no selected
                        // mixture uses adds an empty array.
                        concentrationCheck.Add(res.Select(g => g.Key).ToArray());

                        List<string> errors = res
                            .Where(g => g.Count() > 1)
                            .Select(g => g.Key)
                            .ToList();
                        if (errors.Count > 0)
                        {
                            // Duplicates in group 1 go to sepTitle and are tolerated only with the
                            // EquationKGHG formula. Duplicates in any later group go to sepMsg and
                            // always reject the form. With the example above, sepTitle becomes "1:
                            // CH4".
                            if (i > 1)
                            {
                                sepMsg += $"{i}: {string.Join(", ", errors)}";
                                if (i < iMaxMix)
                                {
                                    sepMsg += "; ";
                                }
                            }
                            else
                            {
                                sepTitle += $"{i}: {string.Join(", ", errors)}";
                            }
                        }
                    }

                    // Later-group duplicates are checked first, so they are the ones reported when
                    // group 1 also has duplicates.
                    if (!string.IsNullOrEmpty(sepMsg))
                    {
                        ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationDoubleComponentsGt1, sepMsg));
                        return View(collection);
                    }
                    if (!string.IsNullOrEmpty(sepTitle) && collection.Formula != (int)CalibrationFormula.EquationKGHG)
                    {
                        // The message names the EquationKGHG formula, resolved through
                        // FormulaNames, as the formula that would accept duplicates in group 1.
                        ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationDoubleComponents, sepTitle, FormulaNames.GetFormulaName(CalibrationFormula.EquationKGHG)));
                        return View(collection);
                    }

                    // Every group must select the same set of components. allPeaks is the union
                    // over all groups, and a group whose distinct count differs from the union
                    // size lacks something. For example, group 1 {CH4, C2H6} and group 2 {CH4}
                    // give a union of 2 while group 2 has 1, so the message lists "1: CH4, C2H6"
                    // and "2: CH4" on separate lines.
                    string[] allPeaks = concentrationCheck.SelectMany(x => x).Distinct().ToArray();
                    if (concentrationCheck.Any(x => x.Length != allPeaks.Length))
                    {
                        string jMixCheck = Environment.NewLine;
                        for (int i = 0; i < concentrationCheck.Count; ++i)
                        {
                            // Group numbers in the message start from 1, matching the numbers
                            // entered on the mixtures rather than the zero-based list index.
                            jMixCheck += $"{i + 1}: {string.Join(", ", concentrationCheck[i])}";
                            if (i < concentrationCheck.Count - 1)
                            {
                                jMixCheck += Environment.NewLine;
                            }
                        }
                        ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationMixtureMismatch, jMixCheck));
                        return View(collection);
                    }

                    // The options carry each selected mixture's id paired with the NameId of each
                    // of its selected concentrations. CalibrationChecks is keyed by each check's
                    // First value, and ToDictionary throws if two checks share one.
                    CalibrationOptions options = new CalibrationOptions
                    {
                        /// Для web-консоли передаем идентификаторы смесей, поскольку удобнее
                        Mixtures = null,
                        MixturesIds = collection.Mixtures
                            .Where(m => m.IsSelected)
                            .Select(x => new Pair<Guid, List<string>>(x.Id,
                                x.Concentrations
                                .Where(y => y.IsSelected)
                                .Select(z => z.NameId)
                                .ToList()))
                            .ToArray(),
                        CalibrationChecks = collection.CalibrationChecks.ToDictionary(x => x.First, y => y.Third),
                        Formula = collection.Formula,
                        NumPoints = collection.NumPoints,
                        IsPartial = collection.IsPartialCalibration,
                    };
                    /// Если решено использовать текущую калибровку, сравниваем ее с выбранной формулой расчета
                    if (collection.IsPartialCalibration)
                    {
                        // The current calibration is looked up for the task's flow, or globally
                        // when CalcOptions.IsGlobalCalibration is set. It must exist and its
                        // formula must equal the posted one; otherwise the form comes back with
                        // the matching message.
                        CalcOptions calcOptions = DbService.Option.SelectCalcOptions();
                        Calibration current = DbService.Calibration.SelectCurrentCalibration(collection.FlowNumber, calcOptions.IsGlobalCalibration);
                        if (current == null)
                        {
                            ShowMessageError(Resources.Resources.FlashingCalibrationNoActiveCalibration);
                            return View(collection);
                        }
                        else
                        {
                            if (collection.Formula != (int)current.Formula)
                            {
                                ShowMessageError(string.Format(Resources.Resources.FlashingCalibrationFormulaeMismatch,
                                    FormulaNames.GetFormulaName(collection.Formula),
                                    FormulaNames.GetFormulaName(current.Formula)));
                                return View(collection);
                            }
                        }
                    }

                    // Only this branch sets Parameters, so only calibration batching tasks are
                    // stored with CalibrationOptions attached.
                    scheduler = new Scheduler
                    {
                        Id = collection.Id,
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
                        Parameters = options
                    };
                }
                else if (collection.ActionCode == SchedulerAction.VerificationPGH10001 ||
                    collection.ActionCode == SchedulerAction.VerificationPGH10001Demo)
                {
                    // Verification tasks store four values in FlowNumber: detector in bits 24-31,
                    // mixture in bits 16-23, channel in bits 8-15 and the flow in bits 0-7. This
                    // is the layout the sequential check undoes with the 0xff mask. For example,
                    // detector 2, mixture 1, channel 0 and flow 3 give 0x02010003.
                    scheduler = new Scheduler
                    {
                        Id = collection.Id,
                        IsActive = collection.IsActive,
                        IsSequential = collection.IsSequential,
                        SecondStr = collection.SecondStr,
                        MinuteStr = collection.MinuteStr,
                        HourStr = collection.HourStr,
                        DayOfMonthStr = collection.DayOfMonthStr,
                        MonthStr = collection.MonthStr,
                        DayOfWeekStr = collection.DayOfWeekStr,
                        ActionCode = collection.ActionCode,
                        FlowNumber = ((int)collection.Detector << 24) + ((int)collection.Mixture << 16) + (collection.ChannelNum << 8) + collection.FlowNumber
                    };
                }
                else
                {

                    // Every other action stores the posted flow number unchanged and carries no
                    // Parameters.
                    scheduler = new Scheduler
                    {
                        Id = collection.Id,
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
                }
                // The stored task is read by the route id and turned into a view model alongside
                // the new task, so the audit record holds both states. This read has to come
                // before UpdateScheduler, or the old side would already show the new values.
                var oldScheduler = SchedulerViewModel.Init(DbService.Scheduler.SelectSchedulerById(id), FlowNames, Options.Actions);
                var newScheduler = SchedulerViewModel.Init(scheduler, FlowNames, Options.Actions);
                oldScheduler.SerializationMode = true;
                newScheduler.SerializationMode = true;
                // The user field combines the login name and the client address through
                // UserNameString, the same format every audit entry in this controller uses.
                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.SchedulerUpdated,
                    OldObjectValue = oldScheduler,
                    NewObjectValue = newScheduler,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
                // The task is written only after its intervention is inserted. Two silent messages
                // then announce the schedule change and the new intervention, and the user is sent
                // back to the task list.
                DbService.Scheduler.UpdateScheduler(scheduler);
                // Отправка сообщения приложению RennodexAnalytic
                SendSilentMessage("scheduler_update");
                SendSilentMessage("send_intervention");
                return RedirectToAction(nameof(Scheduler));
            }
            // This is reached only when model validation fails; nothing has been written or
            // audited.
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }

        #region delete_task
        /// <summary>
        /// Удаление задачи
        /// </summary>
        /// <param name="id">Уникальный идентификатор задачи</param>
        /// <returns>Результат обработки GET-запроса клиента; страница с данными о выбранной задаче
        /// [HttpGet] Scheduler.cshtml; соответствующие данные;
        /// <response code="200">Страница с информацией о текущей задаче</response>
        /// <response code="401">Пользователь не авторизован</response>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SchedulerDelete(Guid id)
        {
            // The GET only shows the stored task for confirmation; nothing changes until the POST
            // below.
            SchedulerViewModel model = SchedulerViewModel.Init(DbService.Scheduler.SelectSchedulerById(id), FlowNames, Options.Actions);
            return View(model);
        }

        /// <summary>
        /// Удаление задачи
        /// </summary>
        /// <param name="id">Уникальный идентификатор задачи</param>
        /// <param name="collection">Зона постоянного хранения данных о задачах, соответствующих форме
        /// [HttpPost] Scheduler.cshtml</param>
        /// <returns>Результат обработки запроса клиента и последующего обращения к представлению [RedirectToAction]
        /// и/или выборки подходящей страницы
        /// <response code="200">Страница с информацией о текущей задаче</response>
        /// <response code="401">Пользователь не авторизован</response>
        /// <response code="302">Редирект на страницу со списком задач</response>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SchedulerDelete(Guid id, SchedulerViewModel collection)
        {
            // The stored task, not the posted form, becomes the old value of the deletion record.
            // It must be read before DeleteSchedulerById removes the row.
            var scheduler = SchedulerViewModel.Init(DbService.Scheduler.SelectSchedulerById(id), FlowNames, Options.Actions);
            scheduler.SerializationMode = true;
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.SchedulerDeleted,
                OldObjectValue = scheduler,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });
            DbService.Scheduler.DeleteSchedulerById(id);
            // Отправка сообщения приложению RennodexAnalytic
            SendSilentMessage("send_intervention");
            SendSilentMessage("scheduler_update");
            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction(nameof(Scheduler));
        }
        #endregion

        #region runs_by_hand
        /// <summary>
        /// Ручной запуск задачи
        /// </summary>
        /// <returns>Результат обработки запроса клиента и последующего обращения к представлению
        /// [HttpGet] SchedulerRunJob.cshtml; модель SchedulerRunViewModel</returns>
        [HttpGet]
        [Authorize(Roles = "admin, operator")]
        public ActionResult SchedulerRunJob()
        {
            // The manual run page is limited to measurement actions, further filtered by
            // Options.Actions.
            var model = new SchedulerRunViewModel(FlowNames, Options.Actions, SchedulerRunActionTypes.Measurements, null);
            return View(model);
        }

        /// <summary>
        /// Ручной запуск задачи
        /// </summary>
        /// <param name="collection">Коллекция параметров задачи; ссылка на модель SchedulerRunViewModel</param>
        /// <returns>Результат обработки запроса: переход на главную страницу в случае успеха, сообщение
        /// при наличии ошибки; модель SchedulerRunViewModel</returns>
        [HttpPost]
        [Authorize(Roles = "admin, operator")]
        [ValidateAntiForgeryToken]
        public ActionResult SchedulerRunJob(SchedulerRunViewModel collection)
        {
            // ActionTypes is set back to Measurements so that a redisplayed form keeps the same
            // restriction as the GET page.
            collection.FlowNamesInstance = FlowNames;
            collection.ActionTypes = SchedulerRunActionTypes.Measurements;
            collection.VisibleActions = Options.Actions;
            if (ModelState.IsValid)
            {
                try
                {
                    // The run request is passed straight to _transferClient.Send with the
                    // "scheduler_runjob" command and the action code and flow number cast to
                    // unsigned integers. Nothing is stored or audited here. Any exception from
                    // sending is shown as a message, and the form is returned instead of
                    // redirecting home.
                    _transferClient.Send("has", "scheduler_runjob", (uint)collection.ActionCode, (uint)collection.FlowNumber);
                    return RedirectToAction(nameof(HomeController.Index), "Home");
                }
                catch (Exception ex)
                {
                    ShowMessageError(ex.Message);
                }
            }
            return View(collection);
        }
        #endregion

        /// <summary>
        /// Настройка отчетов
        /// </summary>
        /// <returns>Результат обработки запроса клиента и последующего обращения к представлению
        /// [HttpGet] Report.cshtml; модель ReportViewModel</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Report()
        {
            // The stored report options are mapped into the form model.
            ReportOptions options = DbService.Option.SelectReportOptions();
            var model = ReportViewModel.Init(options);
            return View(model);
        }

        /// <summary>
        /// Настройка отчетов
        /// </summary>
        /// <param name="collection">Коллекция параметров отчета; ссылка на модель ReportViewModel</param>
        /// <returns>Результат обработки запроса: сообщение об успешном обновлении настроек,
        /// сообщение при наличии ошибки валидации; модель ReportViewModel</returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Report(ReportViewModel collection)
        {
            if (ModelState.IsValid)
            {
                // The options are built fresh rather than read and merged, so UpdateReportOptions
                // receives only Header, Footer and Device. The posted model is redisplayed whether
                // or not the update ran.
                ReportOptions options = new ReportOptions
                {
                    Header = collection.Header,
                    Footer = collection.Footer,
                    Device = collection.Device
                };
                DbService.Option.UpdateReportOptions(options);
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            }
            else
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }
            return View(collection);
        }

        #region configure_validation
        /// <summary>
        /// Настройки валидационных результатов анализаторов в зависимости от критериев
        /// </summary>
        /// <returns>Результат обработки запроса клиента</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SchewhartOptions()
        {
            // The stored criteria are mapped into the form model, including whatever the usage
            // mask enables.
            SchewhartOptions options = DbService.Option.SelectSchewhartOptions();
            SchewhartOptionsViewModel model = SchewhartOptionsViewModel.Init(options);
            return View(model);
        }

        /// <summary>
        /// Обновление валидационных результатов
        /// </summary>
        /// <param name="collection">Коллекция параметров обновления в html-разметке, по которым будет идти
        /// обработка запроса</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению [View]; соответствующая модель</returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SchewhartOptions(SchewhartOptionsViewModel collection)
        {
            // When model state is invalid, no message is set and the posted values are simply
            // shown again.
            if (ModelState.IsValid)
            {
                // В случае если значения не больше OutOf, то обновить настройки
                if (collection.WERCriterion5Count <= collection.WERCriterion5OutOf && collection.WERCriterion6Count <= collection.WERCriterion6OutOf)
                {
                    // Criterion 5 and 6 counts must not exceed their OutOf totals: 2 of 3 passes,
                    // while 4 of 3 is rejected with the count message. The stored options are
                    // loaded first so fields absent from the form keep their values. The mask from
                    // GetUsageMask and each posted threshold then overwrite the rest.
                    SchewhartOptions options = DbService.Option.SelectSchewhartOptions();
                    options.UsageMask = collection.GetUsageMask();
                    options.Criterion2Count = collection.Criterion2Count;
                    options.Criterion3Count = collection.Criterion3Count;
                    options.Criterion4Threshold = collection.Criterion4Threshold;
                    options.WERCriterion2Count = collection.WERCriterion2Count;
                    options.WERCriterion3Count = collection.WERCriterion3Count;
                    options.WERCriterion4Count = collection.WERCriterion4Count;
                    options.WERCriterion5Count = collection.WERCriterion5Count;
                    options.WERCriterion5OutOf = collection.WERCriterion5OutOf;
                    options.WERCriterion6Count = collection.WERCriterion6Count;
                    options.WERCriterion6OutOf = collection.WERCriterion6OutOf;
                    options.WERCriterion7Count = collection.WERCriterion7Count;
                    options.WERCriterion8OutOf = collection.WERCriterion8OutOf;
                    DbService.Option.UpdateSchewhartOptions(options);
                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                }
                else
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsSchewhartCountOutOf);
                }
            }
            return View(collection);
        }

        /// <summary>
        /// Сбрасывает опции к значениям по умолчанию
        /// </summary>
        /// <returns>Результат обработки и последующего обращения к представлению [RedirectToAction]</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ResetSchewhartOptions()
        {
            // Сбрасываем данные на свойства по умолчанию
            DbService.Option.UpdateSchewhartOptions(new SchewhartOptions());
            // The reset values are whatever a new SchewhartOptions holds. The redirect to the GET
            // action makes the form show them as read back from storage.
            return RedirectToAction(nameof(this.SchewhartOptions));
        }
        #endregion

        /// <summary>
        /// Страница настроек таблиц относительных факторов отклика
        /// </summary>
        /// <param name="page">Текущая открытая страница</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению [HttpGet] 
        /// RelativeResponseTable.cshtml; модель Page</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTable(int? page)
        {
            // Pages hold 25 tables, and a missing page number means the first page. The NPoco
            // paging figures are copied as they are, while each stored table is wrapped in a view
            // model that carries the flow names.
            Page viewPage = DbService.RelativeResponseTable.SelectRelativeResponseTable(page ?? 1, 25);
            var viewResult = new Page<RelativeResponseTableViewModel>()
            {
                CurrentPage = viewPage.CurrentPage,
                ItemsPerPage = viewPage.ItemsPerPage,
                TotalItems = viewPage.TotalItems,
                TotalPages = viewPage.TotalPages,
                Items = viewPage.Items.ConvertAll(x => new RelativeResponseTableViewModel(x, FlowNames))
            };
            return View(viewResult);
        }

        /// <summary>
        /// Модель таблицы относительных факторов отклика
        /// </summary>
        /// <returns>Результат обработки запроса и последующего обращения к представлению 
        /// [HttpGet] RelativeResponseTableCreate.cshtml; модель RelativeResponseTableViewModel</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTableCreate()
        {
            // A blank model with only the flow names, for the creation form.
            var model = new RelativeResponseTableViewModel(FlowNames);
            return View(model);
        }

        /// <summary>
        /// Модель таблицы относительных факторов отклика
        /// </summary>
        /// <param name="collection">Зона постоянного хранения данных таблицы относительных факторов отклика</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению 
        /// [HttpPost] RelativeResponseTableCreate.cshtml; модель RelativeResponseTableViewModel</returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult RelativeResponseTableCreate(RelativeResponseTableViewModel collection)
        {
            collection.FlowNamesInstance = FlowNames;
            if (ModelState.IsValid)
            {
                // A new table starts inactive, unused and of internal calibration type, with a
                // fresh id and the server's local time as Created. After saving, the user goes to
                // the edit page for that id.
                var entity = new RelativeResponseTable()
                {
                    Id = Guid.NewGuid(),
                    Name = collection.Name,
                    Created = DateTime.Now,
                    IsActive = false,
                    IsUsed = false,
                    FlowNumber = collection.FlowNumber,
                    IsManual = collection.IsManual,
                    CalibrationType = CalibrationType.Internal
                };
                // The posted model receives the entity's Id and Created value before it becomes
                // the audit's new value, so the intervention record matches the stored row.
                collection.SerializationMode = true;
                collection.Created = entity.Created;
                collection.Id = entity.Id;
                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.RelativeResponseTableAdded,
                    NewObjectValue = collection,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
                // Unlike task changes, only "send_intervention" is signalled after a table is
                // created.
                DbService.RelativeResponseTable.CreateRelativeResponseTable(entity);
                SendSilentMessage("send_intervention");
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                return RedirectToAction(nameof(RelativeResponseTableEdit), new { id = entity.Id });
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }

        /// <summary>
        /// Модель таблицы относительных факторов отклика
        /// </summary>
        /// <param name="id">Уникальный идентификатор таблицы относительных факторов отклика</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению
        /// [HttpGet] RelativeResponseTableEdit.cshtml; модель RelativeResponseTableViewModel</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTableEdit(Guid id)
        {
            // A missing table, or a model that Init cannot build, sends the user back to the list
            // instead of rendering the edit page.
            var entity = DbService.RelativeResponseTable.SelectRelativeResponseTableById(id);
            if (entity == null)
            {
                return RedirectToAction(nameof(RelativeResponseTable));
            }
                var model = RelativeResponseTableViewModel.Init(
                entity,
                DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId1),
                DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId2),
                DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId3),
                ComponentNames,
                FlowNames
            );
            if (model == null)
            {
                return RedirectToAction(nameof(RelativeResponseTable));
            }
            return View(model);
        }

        /// <summary>
        /// Модель таблицы относительных факторов отклика
        /// </summary>
        /// <param name="id">Уникальный идентификатор таблицы относительных факторов отклика</param>
        /// <param name="collection">Зона постоянного хранения данных таблицы относительных факторов отклика</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению
        /// [HttpPost] RelativeResponseTableEdit.cshtml; модель RelativeResponseTableViewModel</returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult RelativeResponseTableEdit(Guid id, RelativeResponseTableViewModel collection)
        {
            collection.FlowNamesInstance = null;
            RelativeResponseTable entity = DbService.RelativeResponseTable.SelectRelativeResponseTableById(id);
            if (entity != null)
            {
                if (ModelState.IsValid)
                {
                    // Activation needs all three chromatogram ids and at least one response
                    // factor, unless the table is manual, in which case it may be activated
                    // without them. On failure the user is redirected to the edit page rather than
                    // shown the posted values.
                    if (collection.IsActive)
                    {
                        if (entity.ChromatogramId1 == Guid.Empty || entity.ChromatogramId2 == Guid.Empty || entity.ChromatogramId3 == Guid.Empty || entity.ResponseFactors.Count == 0)
                        {
                            if (!entity.IsManual)
                            {
                                ShowMessageError(Resources.Resources.FlashingSettingsRelativeResponseTableNotCompleted);
                                return RedirectToAction(nameof(RelativeResponseTableEdit), new { id });
                            }
                        }
                    }
                    // The old model is built without component or flow names, and each of its
                    // response factors is switched to serialization mode with its name list
                    // cleared, for use as the audit's old value.
                    var oldModel = RelativeResponseTableViewModel.Init(
                        entity,
                        DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId1),
                        DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId2),
                        DbService.Chromatogram.SelectChromatogram(entity.ChromatogramId3),
                        null,
                        null
                    );
                    foreach (var rft in oldModel.ResponseFactors)
                    {
                        rft.SerializationMode = true;
                        rft.ComponentNamesInstance = null;
                    }
                    oldModel.SerializationMode = true;
                    collection.SerializationMode = true;
                    // This action writes only Name, IsActive and FlowNumber to the entity. The new
                    // audit value therefore takes its chromatograms and response factors from the
                    // old model and differs only in the edited fields.
                    collection.Chromatogram1 = oldModel.Chromatogram1;
                    collection.Chromatogram2 = oldModel.Chromatogram2;
                    collection.Chromatogram3 = oldModel.Chromatogram3;
                    collection.ChromatogramId1 = oldModel.ChromatogramId1;
                    collection.ChromatogramId2 = oldModel.ChromatogramId2;
                    collection.ChromatogramId3 = oldModel.ChromatogramId3;
                    collection.ResponseFactors = oldModel.ResponseFactors;
                    DbService.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionCode = InterventionCode.RelativeResponseTableUpdated,
                        OldObjectValue = oldModel,
                        NewObjectValue = collection,
                        UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                    });
                    entity.Name = collection.Name;
                    entity.IsActive = collection.IsActive;
                    entity.FlowNumber = collection.FlowNumber;
                    CalcOptions calcOptions = DbService.Option.SelectCalcOptions();
                    // The update receives IsGlobalCalibration from CalcOptions, the same setting
                    // the scheduler's partial-calibration lookup uses.
                    DbService.RelativeResponseTable.UpdateRelativeResponseTable(entity, calcOptions.IsGlobalCalibration);
                    SendSilentMessage("send_intervention");
                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                }
            }
            else
            {
                // A missing table sets an error and redirects to the edit GET, which then sends
                // the user on to the list. Invalid model state redirects to the edit page with no
                // message.
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }
            return RedirectToAction(nameof(RelativeResponseTableEdit), new { id });
        }

        /// <summary>
        /// Модель удаления таблицы относительных факторов отклика
        /// </summary>
        /// <param name="id">Уникальный идентификатор таблицы относительных факторов отклика</param>
        /// <returns>Результат обработки запроса и последующего обращения к представлению
        /// [HttpGet] RelativeResponseTableDelete.cshtml; модель RelativeResponseTable</returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTableDelete(Guid id)
        {
            // A missing table goes back to the list silently. A table marked IsUsed goes back with
            // the read-only message instead of reaching the confirmation page.
            RelativeResponseTable model = DbService.RelativeResponseTable.SelectRelativeResponseTableById(id);
            if (model == null)
            {
                return RedirectToAction(nameof(RelativeResponseTable));
            }
            if (model.IsUsed)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsRelativeResponseTableReadonly);
                return RedirectToAction(nameof(RelativeResponseTable));
            }
            return View(model);
        }
    }
}
