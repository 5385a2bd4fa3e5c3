/*
 * Admin-only MVC actions that change the bot's flow methods, sensors and verification options, and
 * record each change as an Intervention before notifying other processes. Flow methods and
 * verification options are edited in one read-modify-write cycle: SelectBotOptions loads the whole
 * options object, the list is filtered or extended in memory, and UpdateBotOptions writes it back.
 * Sensors are stored separately through DbService.Sensor. Most successful POSTs log an
 * Intervention holding old and/or new view-model snapshots, send the "send_intervention" silent
 * message, flash a success text and redirect. Sensor edits and deletes also send
 * "appsettings_changed".
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController : BaseController
    {
        /// <summary>
        /// Deletes the flow method whose Flow, Device and Channel equal those of the posted model;
        /// of the route values only flow is read, to choose the redirect target.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult FlowMethodDelete(int flow, int device, int channel, FlowMethodViewModel collection)
        {
            var botOptions = DbService.Option.SelectBotOptions();

            // SerializationMode is set on the model before it is handed to the intervention log as
            // its old value.
            collection.SerializationMode = true;
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.FlowMethodDelete,
                OldObjectValue = collection,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            // Keeps every entry that differs in at least one of the three keys, so all entries
            // sharing them are removed, not just the first. If none matches, the list is unchanged
            // but is still written back and logged.
            botOptions.FlowMethods = botOptions.FlowMethods
                .Where(x => x.Flow != collection.Flow || x.Device != collection.Device || x.Channel != collection.Channel)
                .ToList();

            DbService.Option.UpdateBotOptions(botOptions);

            SendSilentMessage("send_intervention");
            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            // Returns to the Bot page of the flow that was just edited.
            return RedirectToAction("Bot", new { flow });
        }

        /// <summary>
        /// Replaces the flow methods of flow dest with copies of those of flow src. Example: src 1
        /// has methods on (device 2, channel 0) and (device 3, channel 1), and dest 4 has one
        /// method. The dest method is logged as deleted and removed, two entries with Flow 4 are
        /// added and each is logged as created, and the options are saved once.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult FlowMethodsCopy(int src, int dest)
        {
            // Without this check, removing dest's entries would also remove src's, and the flow
            // would be left empty. The action returns before any change or message.
            if (src == dest)
            {
                return RedirectToAction("Bot", new { flow = dest });
            }
            var botOptions = DbService.Option.SelectBotOptions();

            var added = false;
            var found = false;
            // A delete intervention is logged for each existing dest entry before the list is
            // filtered, so the log keeps the values being replaced.
            foreach (var fm in botOptions.FlowMethods)
            {
                if (fm.Flow == dest)
                {
                    found = true;
                    var fmViewModel = FlowMethodViewModel.Init(fm, _veltatecInfo, FlowNames);
                    fmViewModel.SerializationMode = true;
                    DbService.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionCode = InterventionCode.FlowMethodDelete,
                        OldObjectValue = fmViewModel,
                        UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                    });
                }
            }
            if (found)
            {
                // Filtering yields a new list. The src query below runs on that list, so dest
                // entries are gone before any copies are added.
                botOptions.FlowMethods = botOptions.FlowMethods.Where(x => x.Flow != dest).ToList();
            }

            // ToList takes a snapshot of the src entries because the loop adds to the same
            // FlowMethods list; enumerating that list lazily while adding to it would throw.
            foreach (var fm in botOptions.FlowMethods.Where(x => x.Flow == src).ToList())
            {
                added = true;
                // Only Device, Channel and Method are copied; the copy takes the dest flow number.
                var newFlowMethod = new FlowMethod() { Flow = dest, Device = fm.Device, Channel = fm.Channel, Method = fm.Method };
                botOptions.FlowMethods.Add(newFlowMethod);

                var fmViewModel = FlowMethodViewModel.Init(newFlowMethod, _veltatecInfo, FlowNames);
                fmViewModel.SerializationMode = true;
                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.FlowMethodCreate,
                    NewObjectValue = fmViewModel,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
            }

            // Options are saved and the notice is sent only if something was removed or added. The
            // success flash and redirect happen either way, for example when neither flow has any
            // methods.
            if (found || added)
            {
                DbService.Option.UpdateBotOptions(botOptions);

                SendSilentMessage("send_intervention");
            }
            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction("Bot", new { flow = dest });
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SensorCreate()
        {
            // Shows an empty form; the POST below requires a non-zero SensorType.
            var sensor = new SensorViewModel();

            return View(sensor);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SensorCreate(SensorViewModel collection)
        {
            // A SensorType of 0 is treated as no choice: nothing is stored, and the form is shown
            // again with an error.
            if (collection.SensorType != 0)
            {
                // Only the type and its display name come from the form; every other field keeps
                // what the Sensor constructor sets for that type.
                var sensor = new Sensor(collection.SensorType) { Name = collection.SensorTypeName };
                var vmNew = SensorViewModel.Init(sensor);

                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.SensorCreate,
                    NewObjectValue = vmNew,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
                // The intervention is logged first, and the sensor is then stored. The redirect
                // uses sensor.Id to open the edit page for the new sensor, where the other fields
                // are filled in.
                DbService.Sensor.CreateSensor(sensor);

                SendSilentMessage("send_intervention");
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                return RedirectToAction("SensorEdit", new { id = sensor.Id });
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SensorEdit(Guid id)
        {
            var sensor = DbService.Sensor.SelectSensorById(id);

            // An unknown id returns to the Bot page instead of showing an empty form.
            if (sensor == null)
            {
                return RedirectToAction("Bot");
            }

            var vmOld = SensorViewModel.Init(sensor);

            return View(vmOld);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SensorEdit(Guid id, SensorViewModel collection)
        {
            var sensor = DbService.Sensor.SelectSensorById(id);

            if (sensor != null && ModelState.IsValid)
            {
                // This snapshot of the stored sensor is taken before it is replaced and becomes
                // OldObjectValue.
                var vmOld = SensorViewModel.Init(sensor);

                // A fresh Sensor is built from the form instead of changing the loaded one, so any
                // field not copied here or by FillFromObject takes the constructor default for the
                // type. Id comes from the posted model, not the route id, and null names become
                // empty strings.
                sensor = new Sensor(collection.SensorType)
                {
                    Id = collection.Id,
                    Name = collection.Name ?? "",
                    NameId = collection.NameId ?? "",
                    IsPolling = collection.IsPolling,
                    DeadTime = collection.DeadTime,
                    SafeZoneType = collection.SafeZoneType,
                    SetPoint = collection.SetPoint,
                    SetPoint2 = collection.SetPoint2,
                };
                // An empty or missing Unit keeps the constructor's unit. The short form "C" is
                // stored as "DegreeCelsius"; any other value is stored as typed.
                if (!string.IsNullOrEmpty(collection.Unit))
                {
                    if (collection.Unit == "C")
                    {
                        collection.Unit = "DegreeCelsius";
                    }
                    sensor.Unit = collection.Unit;
                }

                // Type-specific values are read from the posted model's properties into the
                // sensor's Parameters.
                sensor.Parameters.FillFromObject(collection);
                var vmNew = SensorViewModel.Init(sensor);

                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.SensorEdit,
                    OldObjectValue = vmOld,
                    NewObjectValue = vmNew,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });
                DbService.Sensor.UpdateSensor(sensor);

                SendSilentMessage("send_intervention");
                SendSilentMessage("appsettings_changed");
                // Startup options are read after the update. When the edited sensor is the
                // configured hydrogen source, one more silent message is sent.
                var hydrogenSourceId = DbService.Option.SelectStartupOptions().HydrogenSourceId;
                if (sensor.Id == hydrogenSourceId)
                {
                    SendSilentMessage("hydrogen_monitornig_changed");
                }

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                return RedirectToAction("Bot");
            }
            // Reached when the id is unknown or validation failed; the posted model is shown
            // again.
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult SensorDelete(Guid id)
        {
            var sensor = DbService.Sensor.SelectSensorById(id);

            if (sensor == null)
            {
                return RedirectToAction("Bot");
            }

            // Shows a confirmation page built from the stored sensor.
            var vmOld = SensorViewModel.Init(sensor);

            return View(vmOld);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult SensorDelete(Guid id, SensorViewModel collection)
        {
            var sensor = DbService.Sensor.SelectSensorById(id);
            if (sensor != null)
            {
                var botOptions = DbService.Option.SelectBotOptions();
                var startupOptions = DbService.Option.SelectStartupOptions();
                var compTrans = DbService.ComponentTransformation.SelectComponentTransformations();

                // Verification options store sensor ids as strings in Parameters, so the Guid is
                // compared in its default string form.
                var idString = id.ToString();
                var reasons = new List<string>();
                // Each check that finds a use adds its own reason, and all reasons are reported
                // together. For example, a sensor that is both the startup hydrogen source and
                // bound in a transformation gets two reasons joined with ", ".
                var isSafe = true;

                if (botOptions.VerificationOptions.Any(x =>
                    x.Parameters.GetOrDefault("TemperatureSensorId", Guid.Empty.ToString()) == idString ||
                    x.Parameters.GetOrDefault("PressureSensorId", Guid.Empty.ToString()) == idString))
                {
                    isSafe = false;
                    reasons.Add(Resources.Resources.FlashingSettingsSensorUsedVerification);
                }
                if (startupOptions.HydrogenSourceId == id)
                {
                    isSafe = false;
                    reasons.Add(Resources.Resources.FlashingSettingsSensorUsedStartupHydrogen);
                }
                if (startupOptions.PressureSourceId == id)
                {
                    isSafe = false;
                    reasons.Add(Resources.Resources.FlashingSettingsSensorUsedStartupPressure);
                }
                // Transformations refer to sensors through the values of their ParametersBinding;
                // any value equal to id blocks the delete.
                if (compTrans.SelectMany(x => x.ParametersBinding.Values).Contains(id))
                {
                    isSafe = false;
                    reasons.Add(Resources.Resources.FlashingSettingsSensorUsedTransformation);
                }

                // A sensor is deleted only when none of the four uses applies. The intervention is
                // written after DeleteSensorById, from the sensor loaded earlier.
                if (isSafe)
                {
                    DbService.Sensor.DeleteSensorById(id);

                    var vmOld = SensorViewModel.Init(sensor);
                    DbService.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionCode = InterventionCode.SensorDelete,
                        OldObjectValue = vmOld,
                        UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                    });

                    SendSilentMessage("send_intervention");
                    SendSilentMessage("appsettings_changed");
                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                }
                else
                {
                    ShowMessageError(string.Format(Resources.Resources.FlashingSettingsSensorUsed, string.Join(", ", reasons)));
                }
            }
            // Every path ends on the Bot page, including an unknown id; errors appear only as
            // flash messages.
            return RedirectToAction("Bot");
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult VerificationOptionsCreate()
        {
            var verificationOptions = new VerificationOptions();
            var sensors = DbService.Sensor.SelectSensors();

            // The view model needs the sensor list and _veltatecInfo to render.
            var vm = new VerificationOptionsViewModel(verificationOptions, sensors, _veltatecInfo);

            return View(vm);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult VerificationOptionsCreate(VerificationOptionsViewModel collection)
        {
            // The sensor list and _veltatecInfo are not posted back, so they are set again before
            // any return of View(collection).
            collection.VeltatecInfoProvider = _veltatecInfo;
            var sensors = DbService.Sensor.SelectSensors();
            collection.Sensors = sensors;

            var botOptions = DbService.Option.SelectBotOptions();

            if (ModelState.IsValid)
            {
                // The stored entry is made of ChannelNum plus the values FillFromObject copies
                // into Parameters.
                var newResult = new VerificationOptions() { ChannelNum = collection.ChannelNum };
                newResult.Parameters.FillFromObject(collection);

                // Edit and delete look entries up by ChannelNum, so a second entry for the same
                // channel is refused with its own message.
                if (!botOptions.VerificationOptions.Any(x => x.ChannelNum == newResult.ChannelNum))
                {
                    collection.SerializationMode = true;
                    DbService.Intervention.InsertIntervention(new Intervention()
                    {
                        InterventionCode = InterventionCode.VerificationOptionsCreate,
                        NewObjectValue = collection,
                        UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                    });

                    botOptions.VerificationOptions.Add(newResult);
                    DbService.Option.UpdateBotOptions(botOptions);

                    SendSilentMessage("send_intervention");
                    ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

                    return RedirectToAction("Bot");
                }
                ShowMessageError(Resources.Resources.FlashingSettingsVerificationOptionsDuplicate);
                return View(collection);
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult VerificationOptionsEdit(int channelNum)
        {
            var verificationOptions = DbService.Option.SelectBotOptions().VerificationOptions.Find(x =>  x.ChannelNum == channelNum);

            var sensors = DbService.Sensor.SelectSensors();

            var vm = VerificationOptionsViewModel.Init(verificationOptions, sensors, _veltatecInfo);

            return View(vm);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult VerificationOptionsEdit(VerificationOptionsViewModel collection)
        {
            var sensors = DbService.Sensor.SelectSensors();

            if (ModelState.IsValid)
            {
                var botOptions = DbService.Option.SelectBotOptions();
                // The old values come from the stored entry for the posted ChannelNum, read before
                // the change, for the log.
                var vmOld = VerificationOptionsViewModel.Init(botOptions.VerificationOptions.FirstOrDefault(x => x.ChannelNum == collection.ChannelNum), sensors, _veltatecInfo);
                vmOld.SerializationMode = true;
                collection.SerializationMode = true;
                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.VerificationOptionsEdit,
                    OldObjectValue = vmOld,
                    NewObjectValue = collection,
                    UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                // Entries are updated in place on the loaded options object. result.ChannelNum is
                // never reassigned, so an edit cannot move an entry to another channel.
                foreach (var result in botOptions.VerificationOptions)
                {
                    if (result.ChannelNum == collection.ChannelNum)
                    {
                        result.Parameters.FillFromObject(collection);
                    }
                }
                DbService.Option.UpdateBotOptions(botOptions);

                SendSilentMessage("send_intervention");
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                return RedirectToAction("Bot");
            }
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            // The sensor list and provider are restored only for redisplay, because the POST does
            // not carry them.
            collection.Sensors = sensors;
            collection.VeltatecInfoProvider = _veltatecInfo;
            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult VerificationOptionsDelete(int channelNum)
        {
            var verificationOptions = DbService.Option.SelectBotOptions().VerificationOptions.Find(x => x.ChannelNum == channelNum);
            var sensors = DbService.Sensor.SelectSensors();
            // Shows a confirmation page for the entry on this channel.
            var vm = VerificationOptionsViewModel.Init(verificationOptions, sensors, _veltatecInfo);
            return View(vm);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult VerificationOptionsDelete(int channelNum, VerificationOptionsViewModel collection)
        {
            // The entry to remove is chosen by the posted model's ChannelNum.
            var botOptions = DbService.Option.SelectBotOptions();

            collection.SerializationMode = true;
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.VerificationOptionsDelete,
                OldObjectValue = collection,
                UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            // All entries with that channel are removed. An unknown channel leaves the list as it
            // was, but it is still saved and logged.
            botOptions.VerificationOptions = botOptions.VerificationOptions.Where(x =>
                x.ChannelNum != collection.ChannelNum)
            .ToList();

            DbService.Option.UpdateBotOptions(botOptions);

            SendSilentMessage("send_intervention");
            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction("Bot");
        }

        /// <summary>
        /// Wraps one FlowMethod in a view model with _veltatecInfo and FlowNames, using the
        /// constructor rather than Init.
        /// </summary>
        FlowMethodViewModel ToFlowMethodViewModel(FlowMethod x) => new FlowMethodViewModel(x, _veltatecInfo, FlowNames);
    }
}
