/*
 * Admin-only MVC actions for the controller's startup options and for gas mixtures and their
 * component concentrations. The startup POST compares the posted model with the stored
 * StartupOptions and logs one Intervention per changed field with its old and new value. It then
 * copies every field onto the stored record, saves it and sends silent messages depending on what
 * changed. The mixture actions list, create, copy, edit and delete mixtures, and each write logs
 * an Intervention before the database change and then sends "send_intervention". When validation
 * fails, a mixture form reattaches the flow and component name lookups before it is shown again.
 */
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;
using NPoco;
using System;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Эндпоинты для работы с настройками контроллера
    /// </summary>
    public partial class SettingsController : BaseController
    {
        #region Мониторинг состояния        
        /// <summary>
        /// Стартап
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Startup()
        {            
            // Loads the stored startup options and the sensor list, and Init merges them into one
            // model so the page can offer sensors as the hydrogen and pressure sources.
            StartupOptions so = DbService.Option.SelectStartupOptions();
            var sel = DbService.Sensor.SelectSensors();            
            StartupViewModel model = StartupViewModel.Init(so, sel);
            return View(model);
        }

        /// <summary>
        /// Изменение статуса автоматического режима работы
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [HttpPost]        
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Startup(StartupViewModel collection)
        {
            // The sensor list is not part of the posted form, so it is reloaded before any branch.
            // Both the success path and the error path return View(collection), and GetSourceName
            // further down looks up old source names in this list.
            collection.Sensors = DbService.Sensor.SelectSensors();

            // When model binding or validation fails, the whole save is skipped and control falls
            // through to the "not changed" error below.
            if (ModelState.IsValid)
            {
                // Hydrogen shutdown may only be switched on together with a chosen source. For
                // example, EnableShutdownByHydrogenLevel = true with HydrogenSourceId = Guid.Empty
                // fails this test, so nothing is saved and the error shows. With shutdown off, any
                // source id, empty included, passes.
                if (collection.EnableShutdownByHydrogenLevel == false || collection.HydrogenSourceId != Guid.Empty)
                {
                    // A fresh copy from the database is the baseline for every comparison below.
                    // The same object is then overwritten and saved, so stored options that this
                    // form does not bind keep their values.
                    StartupOptions so = DbService.Option.SelectStartupOptions();
                    // One timestamp is shared by every Intervention written in this request, so
                    // all entries from a single submit carry the same InterventionDate.
                    DateTime dt = DateTime.Now;
                    // need_update is set by any changed field. The hydrogen flag is set only by
                    // HydrogenLFLPercent, EnableShutdownByHydrogenLevel, HydrogenMonitoringRate
                    // and HydrogenSourceId, and a change of pressure source does not set it.
                    bool need_update = false;
                    bool is_hydrogen_secvence_changed = false;

                    // UserNameString is filled with the login name and the client IP, and this one
                    // string is written on every Intervention below.
                    string user = string.Format(UserNameString, User.Identity.Name, GetIPAddress());

                    // Every block below follows one pattern: compare the stored value with the
                    // posted one, log an Intervention with its own code and the old and new
                    // values, then set need_update. Booleans are stored as 1/0 with value type
                    // Int, so switching automation on logs OldValue 0 and NewValue 1.
                    if (so.IsAutomationEnabled != collection.IsAutomationEnabled)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_101 /*Изменение флага IsAutomationEnabled*/,
                            OldValue = so.IsAutomationEnabled ? 1 : 0,
                            NewValue = collection.IsAutomationEnabled ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });
                        need_update = true;
                    }

                    if (so.IsSequentialMode != collection.IsSequentialMode)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_109 /*Изменение флага IsSequentialMode*/,
                            OldValue = so.IsSequentialMode ? 1 : 0,
                            NewValue = collection.IsSequentialMode ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });
                        need_update = true;
                    }

                    // Durations are logged as the integers that ToInteger returns, tagged
                    // InterventionValueType.TimeSpan, rather than as TimeSpan values. PurgeTimeEx,
                    // ConditioningTime and NextSequentialTaskDelay are logged the same way.
                    if (so.PurgeTime != collection.PurgeTime)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_102 /*Изменение флага PurgeTime*/,
                            OldValue = so.PurgeTime.ToInteger(),
                            NewValue = collection.PurgeTime.ToInteger(),
                            InterventionValueType = InterventionValueType.TimeSpan,
                            UserName = user
                        });
                        need_update = true;
                    }

                    if (so.PurgeTimeEx != collection.PurgeTimeEx)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_103 /*Изменение флага PurgeTimeEx*/,
                            OldValue = so.PurgeTimeEx.ToInteger(),
                            NewValue = collection.PurgeTimeEx.ToInteger(),
                            InterventionValueType = InterventionValueType.TimeSpan,
                            UserName = user
                        });
                        need_update = true;
                    }

                    if (so.ConditioningTime != collection.ConditioningTime)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_104 /*Изменение флага ConditioningTime*/,
                            OldValue = so.ConditioningTime.ToInteger(),
                            NewValue = collection.ConditioningTime.ToInteger(),
                            InterventionValueType = InterventionValueType.TimeSpan,
                            UserName = user
                        });

                        need_update = true;
                    }

                    if (so.NextSequentialTaskDelay != collection.NextSequentialTaskDelay)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_110 /*Изменение флага NextSequentialTaskDelay*/,
                            OldValue = so.NextSequentialTaskDelay.ToInteger(),
                            NewValue = collection.NextSequentialTaskDelay.ToInteger(),
                            InterventionValueType = InterventionValueType.TimeSpan,
                            UserName = user
                        });
                        need_update = true;
                    }

                    // The enum setting is logged as its underlying int value with type Int, so the
                    // log holds the number, not the member name.
                    if (so.OnCalibrationErrorAction != collection.OnCalibrationErrorAction)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_105 /*Изменение флага OnCalibrationErrorAction*/,
                            OldValue = (int)so.OnCalibrationErrorAction,
                            NewValue = (int)collection.OnCalibrationErrorAction,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        need_update = true;
                    }

                    // The percentage is compared with exact inequality and logged unchanged with
                    // type Double, so any difference at all, however small, counts as a change and
                    // sets both flags.
                    if (so.HydrogenLFLPercent != collection.HydrogenLFLPercent)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_107 /*Изменение флага HydrogenLFLPercent*/,
                            OldValue = so.HydrogenLFLPercent,
                            NewValue = collection.HydrogenLFLPercent,
                            InterventionValueType = InterventionValueType.Double,
                            UserName = user
                        });

                        is_hydrogen_secvence_changed = true;
                        need_update = true;
                    }

                    if (so.EnableShutdownByHydrogenLevel != collection.EnableShutdownByHydrogenLevel)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_106 /*Изменение флага EnableShutdownByHydrogenLevel*/,
                            OldValue = so.EnableShutdownByHydrogenLevel ? 1 : 0,
                            NewValue = collection.EnableShutdownByHydrogenLevel ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        is_hydrogen_secvence_changed = true;
                        need_update = true;
                    }

                    // The monitoring rate is logged as it stands with type Int and counts as a
                    // hydrogen change, like the LFL percent and the shutdown flag above.
                    if (so.HydrogenMonitoringRate != collection.HydrogenMonitoringRate)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_108 /*Изменение флага HydrogenMonitoringRate*/,
                            OldValue = so.HydrogenMonitoringRate,
                            NewValue = collection.HydrogenMonitoringRate,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        is_hydrogen_secvence_changed = true;
                        need_update = true;
                    }

                    // Source changes are logged as sensor names, not Guids, wrapped in
                    // DataContainer<string> with type ObjectString. The old name comes from
                    // GetSourceName on the reloaded sensor list with false as the second argument.
                    // The new name is taken from HydrogenSourceName on the posted model.
                    if (so.HydrogenSourceId != collection.HydrogenSourceId)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_112 /*Изменение флага HydrogenSourceId*/,
                            OldObjectValue = new DataContainer<string>(collection.GetSourceName(so.HydrogenSourceId, false)),
                            NewObjectValue = new DataContainer<string>(collection.HydrogenSourceName),
                            InterventionValueType = InterventionValueType.ObjectString,
                            UserName = user
                        });

                        is_hydrogen_secvence_changed = true;
                        need_update = true;
                    }

                    // Works like the hydrogen source block but passes true to GetSourceName. A new
                    // pressure source does not raise the hydrogen monitoring message.
                    if (so.PressureSourceId != collection.PressureSourceId)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_111 /*Изменение флага PressureSourceId*/,
                            OldObjectValue = new DataContainer<string>(collection.GetSourceName(so.PressureSourceId, true)),
                            NewObjectValue = new DataContainer<string>(collection.PressureSourceName),
                            InterventionValueType = InterventionValueType.ObjectString,
                            UserName = user
                        });

                        need_update = true;
                    }

                    if (so.IsStopFlowBeforeAnalysis != collection.IsStopFlowBeforeAnalysis)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_113 /*Изменение флага IsStopFlowBeforeAnalysis*/,
                            OldValue = so.IsStopFlowBeforeAnalysis ? 1 : 0,
                            NewValue = collection.IsStopFlowBeforeAnalysis ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        need_update = true;
                    }

                    // Codes UI_114 to UI_117 have no inline label, but they follow the same 1/0
                    // flag pattern with type Int.
                    if(so.IsStopFlowOnIdle != collection.IsStopFlowOnIdle)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_114,
                            OldValue = so.IsStopFlowOnIdle ? 1 : 0,
                            NewValue = collection.IsStopFlowOnIdle ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        need_update = true;
                    }



                    if (so.IsRebootOnPowerError != collection.IsRebootOnPowerError)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_115,
                            OldValue = so.IsRebootOnPowerError ? 1 : 0,
                            NewValue = collection.IsRebootOnPowerError ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user
                        });

                        need_update = true;
                    }

                    if (so.IsAlwaysChangeFlowAtStart != collection.IsAlwaysChangeFlowAtStart)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_116,
                            OldValue = so.IsAlwaysChangeFlowAtStart ? 1 : 0,
                            NewValue = collection.IsAlwaysChangeFlowAtStart ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user                            
                        });

                        need_update = true;
                    }

                    if(so.IsSetMethodsOnChangeFlow != collection.IsSetMethodsOnChangeFlow)
                    {
                        DbService.Intervention.InsertIntervention(
                        new Intervention()
                        {
                            InterventionDate = dt,
                            InterventionCode = InterventionCode.UI_117,
                            OldValue = so.IsSetMethodsOnChangeFlow ? 1 : 0,
                            NewValue = collection.IsSetMethodsOnChangeFlow ? 1 : 0,
                            InterventionValueType = InterventionValueType.Int,
                            UserName = user                            
                        });

                        need_update = true;
                    }

                    // All fields are copied whatever the comparison found. The record is then
                    // saved even when need_update is false, so a submit with no differences still
                    // writes to the database and still shows the success message.
                    so.IsAutomationEnabled = collection.IsAutomationEnabled;
                    so.IsSequentialMode = collection.IsSequentialMode;
                    so.PurgeTime = collection.PurgeTime;
                    so.PurgeTimeEx = collection.PurgeTimeEx;
                    so.ConditioningTime = collection.ConditioningTime;
                    so.NextSequentialTaskDelay = collection.NextSequentialTaskDelay;
                    so.OnCalibrationErrorAction = collection.OnCalibrationErrorAction;
                    so.HydrogenLFLPercent = collection.HydrogenLFLPercent;
                    so.EnableShutdownByHydrogenLevel = collection.EnableShutdownByHydrogenLevel;
                    so.HydrogenMonitoringRate = collection.HydrogenMonitoringRate;
                    so.HydrogenSourceId = collection.HydrogenSourceId;
                    so.PressureSourceId = collection.PressureSourceId;
                    so.IsStopFlowBeforeAnalysis = collection.IsStopFlowBeforeAnalysis;
                    so.IsStopFlowOnIdle = collection.IsStopFlowOnIdle;
                    so.IsRebootOnPowerError = collection.IsRebootOnPowerError;
                    so.IsAlwaysChangeFlowAtStart = collection.IsAlwaysChangeFlowAtStart;
                    so.IsSetMethodsOnChangeFlow = collection.IsSetMethodsOnChangeFlow;

                    // Every Intervention row for this submit has already been inserted by the time
                    // the options are written.
                    DbService.Option.UpdateStartupOptions(so);

                    // Messages are sent only if at least one field differed, "update_startup"
                    // first and then "send_intervention".
                    if (need_update)
                    {                        
                        SendSilentMessage("update_startup");

                        SendSilentMessage("send_intervention");
                    }

                    // Sent in addition to the two messages above whenever any of the four hydrogen
                    // fields changed. A hydrogen change always sets need_update too, so all three
                    // messages go out.
                    if (is_hydrogen_secvence_changed)
                    {
                        SendSilentMessage("hydrogen_monitornig_changed");
                    }

                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                    // Returns the view rather than redirecting, so the posted values and the
                    // reloaded sensor list are shown again with the success message.
                    return View(collection);
                }
            }

            // Reached both when validation fails and when shutdown is enabled without a hydrogen
            // source.
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            return View(collection);
        }
        #endregion        

        #region Настройки управления
        /// <summary>
        /// Список составов
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Mixture(int? page)
        {
            // The page number defaults to 1 and the page size is fixed at 25. The NPoco page of
            // entities is turned into a page of view models built with FlowNames, and the paging
            // counters are copied unchanged, so the pager reflects the database totals.
            NPoco.Page<Mixture> mixtures = DbService.Mixture.SelectMixture(page ?? 1, 25);

            NPoco.Page<MixtureViewModel> model = new NPoco.Page<MixtureViewModel>()
            {
                CurrentPage = mixtures.CurrentPage,
                ItemsPerPage = mixtures.ItemsPerPage,
                TotalItems = mixtures.TotalItems,
                TotalPages = mixtures.TotalPages,
                Items = mixtures.Items.ConvertAll(x => new MixtureViewModel(x, FlowNames))
            };

            return View(model);
        }

        /// <summary>
        /// Создание нового состава. GET
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult MixtureCreate()
        {
            // A blank model, so the create form opens with no values filled in.
            MixtureViewModel model = new MixtureViewModel();
            return View(model);
        }

        /// <summary>
        /// Создание нового состава. POST
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult MixtureCreate(MixtureViewModel collection)
        {
            if (ModelState.IsValid)
            {
                // A new mixture always starts Inactive whatever the form says, with Created set to
                // now and ExpiryDate one year later. A null Number is stored as an empty string.
                // Only these scalar fields are taken from the posted model.
                Mixture mixture = new Mixture()
                {
                    Id = Guid.NewGuid(),
                    Name = collection.Name,
                    Created = DateTime.Now,
                    IsActive = (int) MixtureIsActiveStatus.Inactive,
                    ExpiryDate = DateTime.Now.AddYears(1),
                    Ro = collection.Ro,
                    HmolN = collection.HmolN,
                    Number = collection.Number ?? "",
                    FlowNumber = collection.FlowNumber
                };

                // The generated id and dates are written back into the posted model, so the logged
                // NewObjectValue carries the same Id, Created and ExpiryDate as the stored row.
                collection.Created = mixture.Created;
                collection.ExpiryDate = mixture.ExpiryDate;
                collection.Id = mixture.Id;

                // The Intervention is inserted before the mixture itself is created.
                DbService.Intervention.InsertIntervention(
                new Intervention()
                {
                    InterventionCode = InterventionCode.UI_301,
                    NewObjectValue = collection,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                DbService.Mixture.CreateMixture(mixture);
                SendSilentMessage("send_intervention");
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                // Checks the active mixtures for a shared IsActive value. For example, IsActive
                // values 1, 1 and 2 form a group of two for value 1, so the warning is shown.
                // Values 1 and 2 give no group larger than one and raise no warning.
                var active_mixes = DbService.Mixture.SelectActiveMixtures();
                if (active_mixes != null)
                {
                    if (active_mixes.GroupBy(x => x.IsActive).Any(x => x.Count() > 1))
                    {
                        ShowMessageWarning(Resources.Resources.FlashingSettingsMixtureMultipleActive);
                    }
                }
                // Redirects to the editor for the new id, so a browser refresh does not post the
                // create form again.
                return RedirectToAction("MixtureEdit", new { id = mixture.Id });
            }

            // The name lookups are not posted back, so FlowNamesInstance and each concentration's
            // ComponentNamesInstance are set again before the form is shown.
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            collection.FlowNamesInstance = FlowNamesInstance;

            if (collection.Concentrations != null)
            {
                foreach (MixtureConcentrationViewModel item in collection.Concentrations)
                {
                    item.ComponentNamesInstance = ComponentNamesInstance;
                }
            }

            return View(collection);
        }

        /// <summary>
        /// Страница для выбора активных(или неактивных) составов
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult MixtureSelect(int? page)
        {
            // Same paging and conversion as Mixture(page) with 25 items a page, rendered by the
            // selection view.
            NPoco.Page<Mixture> mixtures = DbService.Mixture.SelectMixture(page ?? 1, 25);

            NPoco.Page<MixtureViewModel> model = new NPoco.Page<MixtureViewModel>()
            {
                CurrentPage = mixtures.CurrentPage,
                ItemsPerPage = mixtures.ItemsPerPage,
                TotalItems = mixtures.TotalItems,
                TotalPages = mixtures.TotalPages,
                Items = mixtures.Items.ConvertAll(x => new MixtureViewModel(x, FlowNames))
            };

            return View(model);
        }

        /// <summary>
        /// Копирование состава. GET
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult MixtureCopy(Guid id)
        {
            // The result of Init is cast with as. When it yields no MixtureViewModel, the user is
            // sent back to the mixture list.
            MixtureViewModel model = MixtureViewModel.Init(DbService.Mixture.SelectMixtureById(id), FlowNames) as MixtureViewModel;

            if (model == null)
            {
                return RedirectToAction("Mixture");
            }

            // The copy keeps the composition but resets its lifecycle: new Created and expiry
            // dates one year apart, inactive in all three activity fields and IsUsed false.
            // MixtureDelete therefore accepts the copy until it is marked used.
            model.Created = DateTime.Now;
            model.ExpiryDate = DateTime.Now.AddYears(1);
            model.IsActive = (int)MixtureIsActiveStatus.Inactive;
            model.IsActiveForControl = false;
            model.IsActiveForVerification = (int)MixtureIsActiveStatus.Inactive;
            model.IsUsed = false;

            return View(model);
        }

        /// <summary>
        /// Copy POST. Unlike MixtureCreate, it keeps the posted activity fields and expiry date,
        /// and it rebuilds each concentration row with a new Id pointing at the new mixture's Id.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult MixtureCopy(Guid id, MixtureViewModel collection)
        {
            if ((collection != null) && ModelState.IsValid)
            {
                Mixture newMixture = new Mixture()
                {
                    Id = Guid.NewGuid(),
                    Name = collection.Name,
                    Created = DateTime.Now,
                    IsActive = collection.IsActive,
                    IsActiveForControl = collection.IsActiveForControl,
                    IsActiveForVerification = collection.IsActiveForVerification,
                    IsUsed = false,
                    ExpiryDate = collection.ExpiryDate,

                    Ro = collection.Ro,
                    HmolN = collection.HmolN,
                    Number = collection.Number ?? "",
                    FlowNumber = collection.FlowNumber
                };

                // A null Concentrations list simply produces a mixture with no concentration rows.
                if (collection.Concentrations != null)
                foreach(MixtureConcentrationViewModel item in collection.Concentrations)
                {
                    newMixture.Concentrations.Add(new MixtureConcentration()
                    {
                        Id = Guid.NewGuid(),                        
                        MixtureId = newMixture.Id,
                        NameId = item.NameId,
                        Concentration = item.Concentration,
                        Uncertainty = item.Uncertainty
                    });
                }

                // The logged object is a view model built from the new entity, not the raw post.
                // SerializationMode is set on it and on each of its concentrations, as in edit and
                // delete, before it is stored as NewObjectValue.
                MixtureViewModel mixtureForDump = MixtureViewModel.Init(newMixture, FlowNames) as MixtureViewModel;
                mixtureForDump.SerializationMode = true;
                foreach(MixtureConcentrationViewModel item in mixtureForDump.Concentrations)
                {
                    item.SerializationMode = true;
                }

                DbService.Intervention.InsertIntervention(
                new Intervention()
                {
                    InterventionCode = InterventionCode.UI_301,
                    NewObjectValue = mixtureForDump,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                // The mixture is created first, then each concentration separately, and each
                // concentration already holds the new mixture's Id.
                DbService.Mixture.CreateMixture(newMixture);
                foreach (MixtureConcentration item in newMixture.Concentrations)
                {
                    DbService.MixtureConcentration.CreateMixtureConcentration(item);
                }

                SendSilentMessage("send_intervention");
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                // Same duplicate IsActive check as in MixtureCreate. Only the warning depends on
                // it; the copy is already saved.
                var active_mixes = DbService.Mixture.SelectActiveMixtures();
                if (active_mixes != null)
                {
                    if (active_mixes.GroupBy(x => x.IsActive).Any(x => x.Count() > 1))
                    {
                        ShowMessageWarning(Resources.Resources.FlashingSettingsMixtureMultipleActive);
                    }
                }
                return RedirectToAction("MixtureEdit", new { id = newMixture.Id });
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            // Restores the name lookups the view needs, as in MixtureCreate, before the posted
            // values are shown again.
            collection.FlowNamesInstance = FlowNamesInstance;

            if (collection.Concentrations != null)
            {
                foreach (MixtureConcentrationViewModel item in collection.Concentrations)
                {
                    item.ComponentNamesInstance = ComponentNamesInstance;
                }
            }

            return View(collection);
        }

        /// <summary>
        /// Редактирование состава
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult MixtureEdit(Guid id)
        {
            // Unknown or unconvertible ids lead back to the list instead of an empty editor.
            MixtureViewModel model = MixtureViewModel.Init(DbService.Mixture.SelectMixtureById(id), FlowNames) as MixtureViewModel;
            if (model == null)
            {
                return RedirectToAction("Mixture");
            }
            return View(model);
        }

        /// <summary>
        /// Редактирование состава
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collection"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult MixtureEdit(Guid id, MixtureViewModel collection)
        {
            // The stored entity is loaded first. A missing id skips validation entirely and ends
            // in an error and a redirect to the list.
            Mixture mixture = DbService.Mixture.SelectMixtureById(id);

            if (mixture != null)
            {
                if (ModelState.IsValid)
                {
                    // mixOld is built from the stored entity before any field changes, so the log
                    // holds the true previous state alongside the posted one.
                    collection.SerializationMode = true;
                    MixtureViewModel mixOld = MixtureViewModel.Init(mixture, FlowNames) as MixtureViewModel;
                    mixOld.SerializationMode = true;
                    foreach (MixtureConcentrationViewModel item in mixOld.Concentrations)
                    {
                        item.SerializationMode = true;
                    }
                    // The posted model's concentrations are replaced with
                    // mixOld.Concentrations.Copy(), so the logged new value shows the stored
                    // concentrations. Only the mixture's own fields below are written by this
                    // action.
                    collection.Concentrations = mixOld.Concentrations.Copy();
                    DbService.Intervention.InsertIntervention(
                    new Intervention()
                    {
                        InterventionCode = InterventionCode.UI_302,
                        OldObjectValue = mixOld,
                        NewObjectValue = collection,
                        UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                    });

                    // Only these fields come from the form. Id, Created and IsUsed keep their
                    // stored values, and a null Number becomes an empty string.
                    mixture.Name = collection.Name;
                    mixture.IsActive = collection.IsActive;
                    mixture.ExpiryDate = collection.ExpiryDate;
                    mixture.IsActiveForControl = collection.IsActiveForControl;
                    mixture.IsActiveForVerification = collection.IsActiveForVerification;
                    mixture.Ro = collection.Ro;
                    mixture.HmolN = collection.HmolN;
                    mixture.Number = collection.Number ?? "";
                    mixture.FlowNumber = collection.FlowNumber;

                    DbService.Mixture.UpdateMixture(mixture);
                    // Passes 1 as a second argument to SendSilentMessage, as MixtureDelete does,
                    // unlike the create and copy actions.
                    SendSilentMessage("send_intervention", 1);
                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                    var active_mixes = DbService.Mixture.SelectActiveMixtures();
                    if (active_mixes != null)
                    {
                        if (active_mixes.GroupBy(x => x.IsActive).Any(x => x.Count() > 1))
                        {
                            ShowMessageWarning(Resources.Resources.FlashingSettingsMixtureMultipleActive);
                        }
                    }
                    // Redirecting back to the same editor shows the saved state and keeps a
                    // refresh from posting again.
                    return RedirectToAction("MixtureEdit", new { id = id });
                }
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

                // Restores the name lookups before the posted values are shown again with the
                // validation errors.
                collection.FlowNamesInstance = FlowNamesInstance;

                if (collection.Concentrations != null)
                {
                    foreach (MixtureConcentrationViewModel item in collection.Concentrations)
                    {
                        item.ComponentNamesInstance = ComponentNamesInstance;
                    }
                }

                return View(collection);
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return RedirectToAction("Mixture");
        }

        /// <summary>
        /// Удаление состава. GET
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult MixtureDelete(Guid id)
        {
            // The confirmation page is shown only for an existing mixture that is not marked
            // IsUsed. A missing id goes back to the list silently. A used mixture goes back to the
            // list with the read-only message.
            Mixture mixture = DbService.Mixture.SelectMixtureById(id);
            if (mixture == null)
            {
                return RedirectToAction("Mixture");
            }
            if (mixture.IsUsed == true)
            {
                ShowMessageError(Resources.Resources.SettingsMsgMixtureReadonly);
                return RedirectToAction("Mixture");
            }
            return View(mixture);
        }

        /// <summary>
        /// Удаление состава. POST
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collection"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult MixtureDelete(Guid id, FormCollection collection)
        {
            // The POST repeats the checks because it can arrive without the GET page. Since ||
            // short-circuits, mixture.IsUsed is read only after model has been found to be
            // non-null.
            Mixture mixture = DbService.Mixture.SelectMixtureById(id);
            MixtureViewModel model = MixtureViewModel.Init(mixture, FlowNames) as MixtureViewModel;

            if (model == null || mixture.IsUsed == true)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }
            else
            {
                // The whole mixture, concentrations included, is put into the serialization form
                // so the deleted state can be logged as OldObjectValue.
                model.SerializationMode = true;
                foreach (MixtureConcentrationViewModel item in model.Concentrations)
                {
                    item.SerializationMode = true;
                }

                // The delete is logged with only an old value and no new one, and it is written
                // before the row is removed.
                DbService.Intervention.InsertIntervention(
                new Intervention()
                {
                    InterventionCode = InterventionCode.UI_303,
                    OldObjectValue = model,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                // Only the mixture id is passed to the delete call; no concentration rows are
                // removed separately here.
                DbService.Mixture.DeleteMixtureById(id);
                SendSilentMessage("send_intervention", 1);
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            }
            // Both outcomes, refusal and deletion, end on the mixture list with the matching
            // message.
            return RedirectToAction("Mixture");
        }

        /// <summary>
        /// Добавление нового компонента
        /// </summary>
        /// <param name="mixtureId"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ConcentrationCreate(Guid mixtureId)
        {
            // The component form gets ComponentNames together with the NameIds already present in
            // this mixture, and MixtureId is preset so the new concentration belongs to this
            // mixture.
            Mixture mixture = DbService.Mixture.SelectMixtureById(mixtureId);
            MixtureConcentrationViewModel model = new MixtureConcentrationViewModel(
                ComponentNames, mixture.Concentrations.Select(x => x.NameId))
            {
                MixtureId = mixtureId
            };
            return View(model);
        }
        #endregion
    }
}
