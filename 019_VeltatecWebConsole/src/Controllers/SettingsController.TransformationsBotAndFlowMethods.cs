/*
 * Admin-only MVC actions that create, edit and delete component transformations, edit the bot
 * option set, and create, edit and show flow-method entries kept inside that option set. Each POST
 * that saves a change first writes an Intervention record with the acting user and IP plus old
 * and/or new values, then saves through DbService, then sends the "send_intervention" silent
 * message and a flash message. Transformations are stored as separate entities. Flow methods live
 * in the FlowMethods list of the bot options, so each flow-method change reloads the whole options
 * object, alters the list and writes it back. On a validation failure, POST actions either
 * re-render the form or redirect back to it; on success they redirect to a GET action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController : BaseController
    {
        #region ComponentTransformation

        /// <summary>
        /// Creates a transformation holding only its formula, a fresh Id and a creation time, then
        /// redirects to the edit page, where components, flow and parameter bindings are set.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentTransformationCreate(
            ComponentTransformationViewModel collection)
        {
            // A formula of None is rejected the same way as a ModelState error: the form is
            // re-rendered with the posted data, and nothing is logged or stored.
            if (!ModelState.IsValid ||
                collection.TransformationFormula == TransformationFormula.None)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return View(collection);
            }

            // NameIds come from whatever the formula constructor initialises. Id and Created are
            // assigned here so the same values can be copied into the logged view model.
            var model = new ComponentTransformation(collection.TransformationFormula)
            {
                Id = Guid.NewGuid(),
                Created = DateTime.Now
            };

            // Copying the generated values back makes the logged NewObjectValue describe the
            // entity about to be stored. SerializationMode is switched on for each view model this
            // controller places into an intervention.
            collection.Created = model.Created;
            collection.SerializationMode = true;
            collection.Id = model.Id;
            collection.NameIds = model.NameIds;

            // The intervention is written before the insert, and the silent message is sent only
            // after both database calls have returned.
            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.InterventionComponentTransformationInsert,
                NewObjectValue = collection,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            DbService.ComponentTransformation.CreateComponentTransformation(model);

            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            // Redirecting with the new Id takes the user straight into editing the record just
            // created.
            return RedirectToAction("ComponentTransformationEdit", new { id = model.Id });
        }

        /// <summary>
        /// Loads the transformation and all sensors, so the view can offer sensors as parameter
        /// sources along with component and flow names.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentTransformationEdit(Guid id)
        {
            var m = DbService.ComponentTransformation.SelectComponentTransformationById(id);
            var s = DbService.Sensor.SelectSensors();
            var v = ComponentTransformationViewModel.Init(m, s, ComponentNames, FlowNames);

            return View(v);
        }

        /// <summary>
        /// Checks the posted transformation against the stored one, rejects component overlaps with
        /// other active transformations, rewrites the parameter bindings, logs old and new
        /// snapshots and saves. The checks run in a fixed order: missing record, ModelState,
        /// unbound parameters, empty component list, duplicates across transformations, then
        /// per-key binding validation.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentTransformationEdit(Guid id,
            ComponentTransformationViewModel collection)
        {
            // The name providers are set on the posted model because several failure paths below
            // return View(collection), and the rendered form uses them.
            collection.ComponentNamesInstance = ComponentNames;
            collection.FlowNamesInstance = FlowNames;

            var model = DbService.ComponentTransformation.SelectComponentTransformationById(collection.Id);

            // A missing record and an invalid ModelState both redirect back to the GET page and
            // drop the posted input. Only the missing record shows an error message.
            if (model == null)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return RedirectToAction("ComponentTransformationEdit", new { id });
            }

            if (!ModelState.IsValid)
                return RedirectToAction("ComponentTransformationEdit", new { id });

            // Only an active transformation must bind every parameter to a sensor. An inactive one
            // may be saved with Guid.Empty bindings.
            if (collection.IsActive &&
                collection.SelectedParameterBindings.Any(x => x.Value == Guid.Empty))
            {
                ShowMessageError(Resources.Resources.FlashingSettingsParameterSourceMissing);
                return RedirectToAction("ComponentTransformationEdit", new { id });
            }

            // A null list is replaced with an empty one, so the Count and Contains calls below
            // never see null and an inactive transformation can be saved with no components.
            if (collection.NameIds == null)
                collection.NameIds = new List<string>();

            // An active transformation needs at least one component. This failure re-renders the
            // form with the posted data instead of redirecting.
            if (collection.IsActive && collection.NameIds.Count() == 0)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsComponentTransformationComponentsMissing);
                return View(collection);
            }

            // Within one flow, a component may belong to only one active transformation, and
            // FlowNumber -1 overlaps every flow. Example: an active record A on flow 2 holds {x,
            // y}, and the edited record is on flow -1 with {y, z}. A qualifies because the edited
            // flow is -1, y is shared, and the error names y. With A on flow 3 and the edit on
            // flow 2, no conflict is found. The edited record is excluded by its Id, and Distinct
            // reports each shared component once.
            if (collection.IsActive)
            {
                var duplicateLists = DbService.ComponentTransformation.SelectComponentTransformations()
                    .Where(x => x.IsActive && x.Id != collection.Id &&
                                (x.FlowNumber == -1 || collection.FlowNumber == -1 || x.FlowNumber == collection.FlowNumber))
                    .SelectMany(y => y.NameIds)
                    .Where(y => collection.NameIds.Contains(y))
                    .Distinct()
                    .ToList();

                if (duplicateLists.Count > 0)
                {
                    ShowMessageError(string.Format(Resources.Resources.FlashingSettingsComponentTransformationDuplicatePeaks,
                        string.Join(", ", duplicateLists.Select(x => ComponentNames.GetName(x)))));
                    return View(collection);
                }
            }

            // The old snapshot must be built before the model is changed below, because model is
            // edited in place and would afterwards hold the new values.
            var sensors = DbService.Sensor.SelectSensors();
            var from = ComponentTransformationViewModel.Init(model, sensors, ComponentNames, FlowNames);
            from.SerializationMode = true;

            model.IsActive = collection.IsActive;
            model.FlowNumber = collection.FlowNumber;
            model.NameIds = collection.NameIds.ToList();

            // The keys are copied to a list because the loop writes into the same dictionary.
            // Every stored parameter key must appear in the posted bindings, and posted keys the
            // model lacks are ignored. For an active transformation, each bound sensor must also
            // exist. An early return here leaves the database unchanged, since nothing is saved
            // before UpdateComponentTransformation.
            foreach (var key in model.ParametersBinding.Keys.ToList())
            {
                Guid value;

                if (!collection.SelectedParameterBindings.TryGetValue(key, out value) ||
                    (collection.IsActive && DbService.Sensor.SelectSensorById(value) == null))
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsParameterBindingError);
                    return View(collection);
                }

                model.ParametersBinding[key] = value;
            }

            // The new snapshot is built from the changed model rather than from the posted data,
            // so the log records exactly what is saved.
            var to = ComponentTransformationViewModel.Init(model, sensors, ComponentNames, FlowNames);
            to.SerializationMode = true;

            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.InterventionComponentTransformationUpdate,
                OldObjectValue = from,
                NewObjectValue = to,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            // The record is saved only after the intervention row holding both snapshots has been
            // written.
            DbService.ComponentTransformation.UpdateComponentTransformation(model);

            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            return RedirectToAction("ComponentTransformationEdit", new { id });
        }

        /// <summary>
        /// Builds the view model with an empty sensor list, so the confirmation view gets no sensor
        /// data. The POST, by contrast, loads sensors for the logged snapshot.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentTransformationDelete(Guid id)
        {
            var m = DbService.ComponentTransformation.SelectComponentTransformationById(id);
            var v = ComponentTransformationViewModel.Init(m, new List<Sensor>(), ComponentNames, FlowNames);
            return View(v);
        }

        /// <summary>
        /// Takes a snapshot of the record, including its sensors, before deleting it, so the
        /// intervention keeps the full old state. The posted view model itself is not read.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentTransformationDelete(Guid id,
            ComponentTransformationViewModel collection)
        {
            var m = DbService.ComponentTransformation.SelectComponentTransformationById(id);
            var sensors = DbService.Sensor.SelectSensors();
            var v = ComponentTransformationViewModel.Init(m, sensors, ComponentNames, FlowNames);
            v.SerializationMode = true;

            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.InterventionComponentTransformationDelete,
                OldObjectValue = v,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            DbService.ComponentTransformation.DeleteComponentTransformationById(id);

            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            // After deletion the user goes to the ComponentTransformation action, because the
            // deleted record has no edit page left to return to.
            return RedirectToAction("ComponentTransformation");
        }

        #endregion

        #region Bot

        /// <summary>
        /// selectedFlowMethodTab reaches the view through ViewBag and defaults to 0. The
        /// flow-method actions redirect here with their flow number so that flow's tab is shown.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Bot(int selectedFlowMethodTab = 0)
        {
            var model = DbService.Option.SelectBotOptions();
            var sensors = DbService.Sensor.SelectSensors();
            var viewModel = BotViewModel.Init(model, sensors, _veltatecInfo, FlowNames);

            ViewBag.SelectedFlowMethodTab = selectedFlowMethodTab;

            return View(viewModel);
        }

        /// <summary>
        /// Compares each posted bot option with the stored value and writes one intervention for
        /// each changed field, then copies every field onto the model and saves it. All comparisons
        /// must come before the assignments that start with MethodCooling, because after those the
        /// old and new values would be equal.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult Bot(BotViewModel collection)
        {
            if (!ModelState.IsValid)
                return RedirectToAction("Bot");

            var model = DbService.Option.SelectBotOptions();
            // One timestamp is shared by every intervention written during this submission.
            var date = DateTime.Now;
            // intervention records whether any row was written and gates the silent messages at
            // the end. communicationChanged is set only by PollingRate, PUKDOType and the packed
            // PUKDO settings.
            var intervention = false;
            var communicationChanged = false;
            var userName = string.Format(UserNameString, User.Identity.Name, GetIPAddress());

            // String options are logged as anonymous objects with a Value property and the
            // StringOldNew type. Numeric options use OldValue and NewValue with
            // DecimalOldNewMultiplier1.
            if (model.MethodCooling != collection.MethodCooling)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotMethodCoolingChanged,
                    OldObjectValue = new { Value = model.MethodCooling },
                    NewObjectValue = new { Value = collection.MethodCooling },
                    InterventionValueType = InterventionValueType.StringOldNew,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.MethodConditioning != collection.MethodConditioning)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotMethodConditioningChanged,
                    OldObjectValue = new { Value = model.MethodConditioning },
                    NewObjectValue = new { Value = collection.MethodConditioning },
                    InterventionValueType = InterventionValueType.StringOldNew,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.LogicTimeout != collection.LogicTimeout)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotLogicTimeoutChanged,
                    OldValue = model.LogicTimeout,
                    NewValue = collection.LogicTimeout,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.ConditioningTimeout != collection.ConditioningTimeout)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotConditioningTimeoutChanged,
                    OldValue = model.ConditioningTimeout,
                    NewValue = collection.ConditioningTimeout,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.LogicThreads != collection.LogicThreads)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotLogicThreadsChanged,
                    OldValue = model.LogicThreads,
                    NewValue = collection.LogicThreads,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.LogicQueueSize != collection.LogicQueueSize)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotLogicQueueSizeChanged,
                    OldValue = model.LogicQueueSize,
                    NewValue = collection.LogicQueueSize,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            // The enum is logged through its integer value because this record type stores numbers
            // in OldValue and NewValue.
            if (model.PreparationType != collection.PreparationType)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotPreparationTypeChanged,
                    OldValue = (int)model.PreparationType,
                    NewValue = (int)collection.PreparationType,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.NetPreparationHostName != collection.NetPreparationHostName)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotNetPreparationHostNameChanged,
                    OldObjectValue = new { Value = model.NetPreparationHostName },
                    NewObjectValue = new { Value = collection.NetPreparationHostName },
                    InterventionValueType = InterventionValueType.StringOldNew,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.NetPreparationPort != collection.NetPreparationPort)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotNetPreparationPortChanged,
                    OldValue = model.NetPreparationPort,
                    NewValue = collection.NetPreparationPort,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.NetPreparationStartAddress != collection.NetPreparationStartAddress)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotNetPreparationStartAddressChanged,
                    OldValue = model.NetPreparationStartAddress,
                    NewValue = collection.NetPreparationStartAddress,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.NetPreparationFlowCount != collection.NetPreparationFlowCount)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotNetPreparationFlowCountChanged,
                    OldValue = model.NetPreparationFlowCount,
                    NewValue = collection.NetPreparationFlowCount,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            // Booleans are logged as 1 or 0 and tagged BooleanOldNew.
            if (model.NetPreparationLinear != collection.NetPreparationLinear)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotNetPreparationLinearChanged,
                    OldValue = model.NetPreparationLinear ? 1 : 0,
                    NewValue = collection.NetPreparationLinear ? 1 : 0,
                    InterventionValueType = InterventionValueType.BooleanOldNew,
                    UserName = userName
                });

                intervention = true;
            }

            // The polling rate is one of the three settings that also set communicationChanged.
            if (model.PollingRate != collection.PollingRate)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotPollingRateChanged,
                    OldValue = model.PollingRate,
                    NewValue = collection.PollingRate,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
                communicationChanged = true;
            }

            if (model.CalibrationSwitchToFlow != collection.CalibrationSwitchToFlow)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotCalibrationSwitchToFlowChanged,
                    OldValue = model.CalibrationSwitchToFlow,
                    NewValue = collection.CalibrationSwitchToFlow,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.PathDatabaseDumps != collection.PathDatabaseDumps)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotPathDatabaseDumpsChanged,
                    OldObjectValue = new { Value = model.PathDatabaseDumps },
                    NewObjectValue = new { Value = collection.PathDatabaseDumps },
                    InterventionValueType = InterventionValueType.StringOldNew,
                    UserName = userName
                });

                intervention = true;
            }

            if (model.PUKDOType != collection.PUKDOType)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotPUKDOTypeChanged,
                    OldValue = (int)model.PUKDOType,
                    NewValue = (int)collection.PUKDOType,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
                communicationChanged = true;
            }

            // Three posted fields are packed into one number: Device times 256, plus Board times
            // 16, plus Number. Example: Device 2, Board 3 and Number 5 give 512 + 48 + 5 = 565.
            // The three parts can be recovered only while Board and Number each stay between 0 and
            // 15. The stored value is compared with this packed number, not with the separate
            // fields.
            var pukdoValue = collection.PUKDODevice * 256 + collection.PUKDOBoard * 16 + collection.PUKDONumber;

            if (model.PUKDOSettings != pukdoValue)
            {
                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionDate = date,
                    InterventionCode = InterventionCode.InterventionBotPUKDOSettingsChanged,
                    OldValue = model.PUKDOSettings,
                    NewValue = pukdoValue,
                    InterventionValueType = InterventionValueType.DecimalOldNewMultiplier1,
                    UserName = userName
                });

                intervention = true;
                communicationChanged = true;
            }

            // Every field is overwritten whether it changed or not, so the saved model matches the
            // form even where no intervention was written.
            model.MethodCooling = collection.MethodCooling;
            model.MethodConditioning = collection.MethodConditioning;
            model.LogicTimeout = collection.LogicTimeout;
            model.ConditioningTimeout = collection.ConditioningTimeout;
            model.LogicThreads = collection.LogicThreads;
            model.LogicQueueSize = collection.LogicQueueSize;
            model.PreparationType = collection.PreparationType;
            model.NetPreparationHostName = collection.NetPreparationHostName;
            model.NetPreparationPort = collection.NetPreparationPort;
            model.NetPreparationStartAddress = collection.NetPreparationStartAddress;
            model.NetPreparationFlowCount = collection.NetPreparationFlowCount;
            model.NetPreparationLinear = collection.NetPreparationLinear;
            model.PollingRate = collection.PollingRate;
            model.CalibrationSwitchToFlow = collection.CalibrationSwitchToFlow;
            model.PathDatabaseDumps = collection.PathDatabaseDumps;
            model.PUKDOType = collection.PUKDOType;
            model.PUKDOSettings = pukdoValue;

            // When the stored options have no flow-method list, one is built from the posted list,
            // or left empty if none was posted, and each posted entry is logged as an insert. A
            // posted list that is empty but not null writes no rows yet still sets intervention to
            // true.
            if (model.FlowMethods == null)
            {
                model.FlowMethods =
                    (collection.FlowMethods ?? new List<FlowMethodViewModel>())
                    .ConvertAll(x =>
                          new FlowMethod
                          {
                              Flow = x.Flow,
                              Device = x.Device,
                              Channel = x.Channel,
                              Method = x.Method
                          });

                if (collection.FlowMethods != null)
                {
                    foreach (var item in collection.FlowMethods)
                    {
                        item.SerializationMode = true;
                        DbService.Intervention.InsertIntervention(new Intervention
                        {
                            InterventionDate = date,
                            InterventionCode = InterventionCode.InterventionFlowMethodInsert,
                            NewObjectValue = item,
                            UserName = userName
                        });
                    }

                    intervention = true;
                }
            }
            else
            {
                // When a list already exists, the posted flow methods are not copied onto the
                // model. The stored list is kept and converted back into view models on the posted
                // object.
                collection.FlowMethods = model.FlowMethods
                    .ConvertAll(x => new FlowMethodViewModel(x, _veltatecInfo, FlowNames));
            }

            // The options are saved even when nothing changed. The silent messages go out only if
            // an intervention was written.
            DbService.Option.UpdateBotOptions(model);

            if (intervention)
            {
                SendSilentMessage("send_intervention");

                // "appsettings_changed" is sent in addition to "send_intervention", and only when
                // a communication-related field changed.
                if (communicationChanged)
                    SendSilentMessage("appsettings_changed");
            }

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            return RedirectToAction("Bot");
        }

        #endregion

        #region FlowMethods

        /// <summary>
        /// Shows an empty flow-method form built with the device info provider and the flow names.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult FlowMethodCreate()
        {
            var vm = new FlowMethodViewModel(_veltatecInfo, FlowNames);
            return View(vm);
        }

        /// <summary>
        /// Adds a flow method to the bot options unless an entry with the same Flow, Device and
        /// Channel already exists. That triple acts as the key, and Method is the value. The
        /// options are reloaded, the list is extended, and the whole object is saved.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult FlowMethodCreate(FlowMethodViewModel collection)
        {
            // Both providers are set before any View(collection) return, so a re-rendered form has
            // them.
            collection.FlowNamesInstance = FlowNames;
            collection.VeltatecInfoProvider = _veltatecInfo;
            var model = DbService.Option.SelectBotOptions();

            if (!ModelState.IsValid)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return View(collection);
            }

            var m = new FlowMethod
            {
                Flow = collection.Flow,
                Device = collection.Device,
                Channel = collection.Channel,
                Method = collection.Method
            };

            // Method is ignored in the duplicate test, so a second entry for the same flow, device
            // and channel is rejected even if its method differs.
            if (model.FlowMethods.Any(x => x.Flow == m.Flow &&
                                           x.Device == m.Device && x.Channel == m.Channel))
            {
                ShowMessageError(Resources.Resources.FlashingSettingsFlowMethodDuplicate);
                return View(collection);
            }

            collection.SerializationMode = true;

            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.InterventionFlowMethodInsert,
                NewObjectValue = collection,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            model.FlowMethods.Add(m);
            DbService.Option.UpdateBotOptions(model);

            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            // Returns to the Bot page with the tab for the new entry's flow selected.
            return RedirectToAction("Bot", new { selectedFlowMethodTab = collection.Flow });
        }

        /// <summary>
        /// Looks up the entry by its key triple. List.Find returns null when nothing matches, and
        /// that null is passed to Init.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult FlowMethodEdit(int flow, int device, int channel)
        {
            var model = DbService.Option.SelectBotOptions();

            var m = model.FlowMethods
                .Find(x => x.Flow == flow && x.Device == device && x.Channel == channel);

            var v = FlowMethodViewModel.Init(m, _veltatecInfo, FlowNames);

            return View(v);
        }

        /// <summary>
        /// Replaces the Method of the entry matching the posted Flow, Device and Channel. The key
        /// fields are never changed, and the route parameters are not used for the lookup.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult FlowMethodEdit(int flow, int device, int channel, FlowMethodViewModel collection)
        {
            if (!ModelState.IsValid)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                collection.FlowNamesInstance = FlowNames;
                collection.VeltatecInfoProvider = _veltatecInfo;
                return View(collection);
            }

            var model = DbService.Option.SelectBotOptions();

            // Unlike the GET, the old snapshot is built with null info and names providers. It is
            // used only as the serialised OldObjectValue of the intervention.
            var fromModel = FlowMethodViewModel.Init(
                model.FlowMethods.FirstOrDefault(x => x.Flow == collection.Flow &&
                                                      x.Device == collection.Device &&
                                                      x.Channel == collection.Channel),
                null, null);

            fromModel.SerializationMode = true;
            collection.SerializationMode = true;

            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.InterventionFlowMethodUpdate,
                OldObjectValue = fromModel,
                NewObjectValue = collection,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            // Every entry matching the triple gets the new Method. For lists built through
            // FlowMethodCreate, the duplicate check keeps that to one entry.
            foreach (var method in model.FlowMethods)
                if (method.Flow == collection.Flow && method.Device == collection.Device &&
                    method.Channel == collection.Channel)
                {
                    method.Method = collection.Method;
                }

            DbService.Option.UpdateBotOptions(model);

            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

            return RedirectToAction("Bot", new { selectedFlowMethodTab = collection.Flow });
        }

        /// <summary>
        /// Looks up the entry by its key triple, the same way as the edit GET, and passes the
        /// resulting view model to the view.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult FlowMethodDelete(int flow, int device, int channel)
        {
            var model = DbService.Option.SelectBotOptions();

            var method = model.FlowMethods
                .Find(x => x.Flow == flow && x.Device == device && x.Channel == channel);

            var vm = FlowMethodViewModel.Init(method, _veltatecInfo, FlowNames);

            return View(vm);
        }

        #endregion
    }
}
