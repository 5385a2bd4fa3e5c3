/*
 * Serves the settings pages: general settings, Modbus server options, calculation options and the
 * external components kept inside the calculation options. Each action loads the stored option
 * objects from DbService, maps them to or from view models, and writes them back with the matching
 * Update call. Modbus changes are followed by a "modbus_reload" message. Calculation changes are
 * first recorded as Intervention rows carrying the user name and IP, then announced with a silent
 * "send_intervention" message. Modbus RTU settings are stored as parallel lists where index i of
 * every list describes RTU server i, so entries must always be added or removed in every list
 * together.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Web.Mvc;
using Veltatec.WebConsole.Global;


namespace Veltatec.WebConsole.Controllers
{
	/// <summary>
	/// Contains actions for work with settings.
	/// </summary>
	public partial class SettingsController:BaseController
    {
		private readonly ITransferClient _transferClient;
		/// <summary>
		/// Built once per controller instance from the shared database service.
		/// </summary>
		private readonly RelativeResponseFactorsCalculator _relativeResponseFactorsCalculator;
		private readonly IVeltatecInfoProvider _veltatecInfo;


		/// <summary>
		/// Contructs new instance.
		/// </summary>
		public SettingsController( IDbService dbService, ITransferClient transferSlave, IVeltatecInfoProvider veltatecInfo):base(dbService)
		{
			_transferClient = transferSlave;
			// DbService here is the base class member, which the base constructor has already set
			// before this body runs.
			_relativeResponseFactorsCalculator = new RelativeResponseFactorsCalculator(DbService);
			_veltatecInfo = veltatecInfo;
		}


		/// <summary>
		/// Opens page with settings.
		/// </summary>
		[HttpGet]
        public ActionResult Index()
		{
			// The same sensor list feeds both the calculation and the startup view models.
			var calcOptions = DbService.Option.SelectCalcOptions();
			var startupOptions = DbService.Option.SelectStartupOptions();
            var sensors = DbService.Sensor.SelectSensors();
            var model = new SettingsIndexViewModel()
			{
				CalcOptions = CalcViewModel.Init(calcOptions, sensors, ComponentNames, FlowNames, _veltatecInfo),
				StartupOptions = StartupViewModel.Init(startupOptions, sensors)
			};

			return View(model);
        }


		/// <summary>
		/// Opens page with settings for Modbus.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult Modbus()
		{
			var model = ModbusViewModel.Init(DbService.Option.SelectModbusOptions());
			
			return View(model);
		}


		/// <summary>
		/// Saves settings for Modbus with collection.
		/// </summary>
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken]
		public ActionResult Modbus(ModbusViewModel collection)
		{
			// An invalid post saves nothing and redisplays the posted values with an error
			// message.
			if (ModelState.IsValid)
			{
				// Two RTU rows may not share a server id or a COM port; for example ids [1, 2, 1]
				// form a group of two for id 1, so the save is refused and the form is shown
				// again.
				if (collection.ModbusRtu.GroupBy(x => x.ServerRtuId).Any(g => g.Count() > 1) || 
				    collection.ModbusRtu.GroupBy(x => x.RtuComPort).Any(g => g.Count() > 1))
				{
					ShowMessageError(Resources.Resources.FlashingSettingsModbusRtuNotUnique);
					return View(collection);
				}

				// Flattens the per-RTU rows into the stored parallel lists, keeping row order so
				// each list index still refers to the same RTU.
				var modbusOptions = new ModbusOptions()
				{
					SeparateDatastores = collection.SeparateDatastores,
					EnableLogging = collection.EnableLogging,
                    ConfigureConverterV2 = collection.ConfigureConverterV2,
					ServerTcp = collection.ServerTcp,
					ServerTcpId = collection.ServerTcpId,
					TcpPort = collection.TcpPort,
					TcpByteOrder = collection.TcpByteOrder,
					ServerRtuEnable = collection.ModbusRtu.ConvertAll(x => x.ServerRtuEnable),
					ServerRtuId = collection.ModbusRtu.ConvertAll(x => x.ServerRtuId),
					RtuComPort = collection.ModbusRtu.ConvertAll(x => x.RtuComPort),
					RtuComBaudRate = collection.ModbusRtu.ConvertAll(x => x.RtuComBaudRate),
					RtuComDataBits = collection.ModbusRtu.ConvertAll(x => x.RtuComDataBits),
					RtuComParity = collection.ModbusRtu.ConvertAll(x => x.RtuComParity),
					RtuComStopBits = collection.ModbusRtu.ConvertAll(x => x.RtuComStopBits),
					RtuByteOrder = collection.ModbusRtu.ConvertAll(x => x.RtuByteOrder)
				};

				// Only after the options are stored is the reload message sent, so the receiver
				// reads the new values.
				DbService.Option.UpdateModbusOptions(modbusOptions);

				SendMessage("modbus_reload", Resources.Resources.FlashingSettingsUpdated, Resources.Resources.FlashingSettingsModbusNotRestart, 0, 0);
			}
			else
			{
				ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			}

			return View(collection);
		}


		/// <summary>
		/// Adds new Modbus RTU.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ModbusRtuCreate()
		{
			var modbusOptions = DbService.Option.SelectModbusOptions();
			string[] ports = SerialPort.GetPortNames();

			// Each RTU entry needs its own COM port, so a new entry is refused when the machine
			// has no more ports than existing entries; with 2 ports and 2 entries the user is sent
			// back with an error.
			if (ports.Length <= modbusOptions.ServerRtuId.Count)
			{
				ShowMessageError(Resources.Resources.FlashingSettingsModbusNoMoreCOM);
				return RedirectToAction("Modbus");
			}

			// Every parallel list gets exactly one new element so the indexes stay aligned.
			modbusOptions.ServerRtuEnable.Add(true);
			// Max and the Last calls below need at least one existing entry, which ModbusRtuDelete
			// preserves. The new id is the highest id plus one, wrapped by 255: highest 3 gives 4,
			// highest 254 gives 0.
			modbusOptions.ServerRtuId.Add((byte) ((modbusOptions.ServerRtuId.Max() + 1) % 255));
			// Takes the first system port that no entry uses yet.
			modbusOptions.RtuComPort.Add(ports.Except(modbusOptions.RtuComPort).FirstOrDefault());
			// The new entry copies the serial settings of the last existing entry.
			modbusOptions.RtuComBaudRate.Add(modbusOptions.RtuComBaudRate.Last());
			modbusOptions.RtuComDataBits.Add(modbusOptions.RtuComDataBits.Last());
			modbusOptions.RtuComParity.Add(modbusOptions.RtuComParity.Last());
			modbusOptions.RtuComStopBits.Add(modbusOptions.RtuComStopBits.Last());
			modbusOptions.RtuByteOrder.Add(modbusOptions.RtuByteOrder.Last());

			DbService.Option.UpdateModbusOptions(modbusOptions);

			SendMessage("modbus_reload", Resources.Resources.FlashingSettingsUpdated, Resources.Resources.FlashingSettingsModbusNotRestart, 0, 0);

			return RedirectToAction("Modbus");
		}


		/// <summary>
		/// Deletes the last Modbus RTU.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ModbusRtuDelete()
		{
			var modbusOptions = DbService.Option.SelectModbusOptions();
			// At least one RTU entry is always kept, so ModbusRtuCreate can still copy from the
			// last one.
			if (modbusOptions.ServerRtuId.Count < 2)
				return RedirectToAction("Modbus");

			// Removes the last element from every parallel list so all lists keep the same length.
			modbusOptions.ServerRtuEnable.RemoveAt(modbusOptions.ServerRtuEnable.Count - 1);
			modbusOptions.ServerRtuId.RemoveAt(modbusOptions.ServerRtuId.Count - 1);
			modbusOptions.RtuComPort.RemoveAt(modbusOptions.RtuComPort.Count - 1);
			modbusOptions.RtuComBaudRate.RemoveAt(modbusOptions.RtuComBaudRate.Count - 1);
			modbusOptions.RtuComDataBits.RemoveAt(modbusOptions.RtuComDataBits.Count - 1);
			modbusOptions.RtuComParity.RemoveAt(modbusOptions.RtuComParity.Count - 1);
			modbusOptions.RtuComStopBits.RemoveAt(modbusOptions.RtuComStopBits.Count - 1);
			modbusOptions.RtuByteOrder.RemoveAt(modbusOptions.RtuByteOrder.Count - 1);

			DbService.Option.UpdateModbusOptions(modbusOptions);

			SendMessage("modbus_reload", Resources.Resources.FlashingSettingsUpdated, Resources.Resources.FlashingSettingsModbusNotRestart, 0, 0);
			
			return RedirectToAction("Modbus");
		}


		/// <summary>
		/// Opens page with settings for calculations.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		 public ActionResult Calc()
		 {
			var calcOptions = DbService.Option.SelectCalcOptions();
            var sensors = DbService.Sensor.SelectSensors();
            var model = CalcViewModel.Init(calcOptions, sensors, ComponentNames, FlowNames, _veltatecInfo);

            return View(model);
        }


		/// <summary>
		/// Gives the numeric value logged for a burnout temperature choice, for example K288 gives
		/// 15.0 and K288_55 gives 15.55. Any unlisted value gives 0.0, the same as K273.
		/// </summary>
		private double TemperatureToDouble (BurnoutTemperature temperature)
		{
			switch (temperature)
			{
				case BurnoutTemperature.K273:
					return 0.0;
				case BurnoutTemperature.K288:
					return 15.0;
				case BurnoutTemperature.K288_55:
					return 15.55;
				case BurnoutTemperature.K293:
					return 20.0;
				case BurnoutTemperature.K298:
					return 25.0;
				default:
					return 0.0;
			}
		}
		
		/// <summary>
		/// Same mapping for the measuring temperature, but without a K298 case. Any unlisted value
		/// falls to the default 0.0.
		/// </summary>
		private double TemperatureToDouble (MeasureTemperature temperature)
		{
			switch (temperature)
			{
				case MeasureTemperature.K273:
					return 0.0;
				case MeasureTemperature.K288:
					return 15.0;
				case MeasureTemperature.K288_55:
					return 15.55;
				case MeasureTemperature.K293:
					return 20.0;
				default:
					return 0.0;
			}
		}

		/// <summary>
		/// Saves settings for calculations with collection.
		/// </summary>
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken]
		 public ActionResult Calc(CalcViewModel collection)
		 {
			// Each field that differs between the stored and the posted options is logged as an
			// intervention with its old and new value. All comparisons run before the stored
			// object is overwritten below, because they need the old values.
			if (ModelState.IsValid)
			{
				var calcOption = DbService.Option.SelectCalcOptions();
				// One timestamp is shared by every intervention logged in this save.
				var now = DateTime.Now;
				bool anyIntervention = false;
				// Passed with "send_intervention". It is set to 1 only when CalculatedTime changes
				// and stays 0 otherwise.
				uint mask = 0;
				// Combines the login name and the client IP through UserNameString; the same
				// string is used for every intervention of this request.
				string userName = string.Format(UserNameString, User.Identity.Name, GetIPAddress());

				if (calcOption.IsIgnoreMissingComponents != collection.IsIgnoreMissingComponents)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.MissingComponents,
						OldValue = calcOption.IsIgnoreMissingComponents ? 1 : 0,
						NewValue = collection.IsIgnoreMissingComponents ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.IsGlobalCalibration != collection.IsGlobalCalibration)
				{
					// Switching between global and non-global calibration resets the initial
					// calibration (argument -1) and adds a separate success message before the
					// change is logged.
					DbService.Calibration.ResetInitialCalibration(-1);
					ShowMessageSuccess(Resources.Resources.FlashingSettingsCalibrationChanged);
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.GlobalCalibration,
						OldValue = calcOption.IsGlobalCalibration ? 1 : 0,
						NewValue = collection.IsGlobalCalibration ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.IsMethaneByDifference != collection.IsMethaneByDifference)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.CalcIsMethaneByDifference,
						OldValue = calcOption.IsMethaneByDifference ? 1 : 0,
						NewValue = collection.IsMethaneByDifference ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.BurnoutTemperature != collection.BurnoutTemperature)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.BurnoutTemperature,
						OldValue = TemperatureToDouble (calcOption.BurnoutTemperature),
						NewValue = TemperatureToDouble (collection.BurnoutTemperature),
						InterventionValueType = InterventionValueType.Temperature,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.MeasureTemperature != collection.MeasureTemperature)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.MeasureTemperature,
						OldValue = TemperatureToDouble (calcOption.MeasureTemperature),
						NewValue = TemperatureToDouble (collection.MeasureTemperature),
						InterventionValueType = InterventionValueType.Temperature,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.CalculatedTime != collection.CalculatedTime)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.CalculatedTime,
						OldValue = calcOption.CalculatedTime.ToInteger(),
						NewValue = collection.CalculatedTime.ToInteger(),
						InterventionValueType = InterventionValueType.Ms,
						UserName = userName
					});
					anyIntervention = true;
					mask = 1;
				}

				if (calcOption.IsAtmospherePressure != collection.IsAtmospherePressure)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.Pressure,
						OldValue = calcOption.IsAtmospherePressure ? 1 : 0,
						NewValue = collection.IsAtmospherePressure ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.IsNormalization != collection.IsNormalization)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.IsNormalization,
						OldValue = calcOption.IsNormalization ? 1 : 0,
						NewValue = collection.IsNormalization ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.IsUseProcessingTime != collection.IsUseProcessingTime)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.IsUseProcessingTime,
						OldValue = calcOption.IsUseProcessingTime ? 1 : 0,
						NewValue = collection.IsUseProcessingTime ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.MainSubstance != collection.MainSubstance)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.MainSubstance,
						OldObjectValue = new DataContainer<string>(calcOption.MainSubstance),
						NewObjectValue = new DataContainer<string>(collection.MainSubstance),
						InterventionValueType = InterventionValueType.MainSubstance,
						UserName = userName
					});
					anyIntervention = true;
				}

				if (calcOption.IsIgnoreMeasuringRange != collection.IsIgnoreMeasuringRange)
				{
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionDate = now,
						InterventionCode = InterventionCode.IgnoreMeasuringRange,
						OldValue = calcOption.IsIgnoreMeasuringRange ? 1 : 0,
						NewValue = collection.IsIgnoreMeasuringRange ? 1 : 0,
						InterventionValueType = InterventionValueType.Boolean,
						UserName = userName
					});
					anyIntervention = true;
				}

				// Copies the posted values after all comparisons. AssayThreshold is copied without
				// an intervention entry.
				calcOption.IsMethaneByDifference = collection.IsMethaneByDifference;
				calcOption.BurnoutTemperature = collection.BurnoutTemperature;
				calcOption.MeasureTemperature = collection.MeasureTemperature;
				calcOption.CalculatedTime = collection.CalculatedTime;
				calcOption.IsAtmospherePressure = collection.IsAtmospherePressure;
				calcOption.IsNormalization = collection.IsNormalization;
				calcOption.AssayThreshold = collection.AssayThreshold;
				calcOption.IsGlobalCalibration = collection.IsGlobalCalibration;
				calcOption.IsIgnoreMissingComponents = collection.IsIgnoreMissingComponents;
				calcOption.IsIgnoreMeasuringRange = collection.IsIgnoreMeasuringRange;
				calcOption.IsUseProcessingTime = collection.IsUseProcessingTime;
				calcOption.MainSubstance = collection.MainSubstance;

				// The posted external component list is used only when none is stored yet: it
				// seeds the list (or an empty one when nothing is posted) and logs each component
				// as added. Once a list exists it is kept as stored, and changes to it go through
				// the ExternalComponent actions.
				if (calcOption.ExternalComponents == null)
				{
					calcOption.ExternalComponents = (collection.ExternalComponents ?? new List<ExternalComponentViewModel>()).ConvertAll(x => new ExternalComponent
					{
						NameId = x.NameId,
						Concentration = x.Concentration,
						FlowNumber = x.FlowNumber,
						SourceId = x.SourceId
					});
					if (collection.ExternalComponents != null)
					{
						foreach (var external in collection.ExternalComponents)
						{
							// Set on each posted component before it is stored as the
							// intervention's object value.
							external.SerializationMode = true;
							DbService.Intervention.InsertIntervention(new Intervention
							{
								InterventionDate = now,
								InterventionCode = InterventionCode.ExternalComponentAdded,
								NewObjectValue = external,
								UserName = userName
							});
						}
						anyIntervention = true;
					}
				}
				else
				{
					var sources = DbService.Sensor.SelectSensors();
					collection.ExternalComponents = calcOption.ExternalComponents.ConvertAll(x => 
						new ExternalComponentViewModel(x, sources, ComponentNames, FlowNames));
				}

				DbService.Option.UpdateCalcOptions(calcOption);

				// Receivers are notified only when at least one intervention was logged.
				if (anyIntervention)
				{
					SendSilentMessage("send_intervention", mask, 0);
				}

				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
			}
			
			// Both valid and invalid posts end with a redirect back to the Calc page.
			return RedirectToAction("Calc");
		}


		/// <summary>
		/// Opens page for creating external component.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ExternalComponentCreate()
		{
			 var model = new ExternalComponentViewModel(DbService.Sensor.SelectSensors(), ComponentNames, FlowNames);
			 return View(model);
		}


		/// <summary>
		/// Creates external component with collection.
		/// </summary>
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken]
		public ActionResult ExternalComponentCreate(ExternalComponentViewModel collection)
		{
			// This action relies on ExternalComponents being non-null; Calc POST creates the list
			// when it is missing.
			var calcOptions = DbService.Option.SelectCalcOptions();
            
			if (ModelState.IsValid)
			{
				var model = new ExternalComponent
				{
					NameId = collection.NameId,
					Concentration = collection.Concentration,
					FlowNumber = collection.FlowNumber,
					SourceId = collection.SourceId
				};
				// Components with the same NameId conflict when either flow number is negative or
				// both are equal. For example, an existing (A, -1) blocks a new (A, 2), while an
				// existing (A, 1) allows (A, 2). A conflict falls through to the error below.
				if (!calcOptions.ExternalComponents.Any(x => x.NameId == model.NameId && (x.FlowNumber < 0 || model.FlowNumber < 0 || x.FlowNumber == model.FlowNumber)))
				{
					// Set before the posted view model is stored as the intervention's new value.
					collection.SerializationMode = true;
					DbService.Intervention.InsertIntervention(new Intervention
					{
						InterventionCode = InterventionCode.ExternalComponentAdded,
						NewObjectValue = collection,
						UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
					});
					calcOptions.ExternalComponents.Add(model);
					DbService.Option.UpdateCalcOptions(calcOptions);

					SendSilentMessage("send_intervention", 0, 0);

					ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
					return RedirectToAction("Calc");
				}
			}
			
			// Reached for an invalid model or a conflicting component. The name lists are not part
			// of the post, so they are attached again before the form is redisplayed.
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;

			return View(collection);
		}
    
		
		/// <summary>
		/// Opens page for editing external component by name id and flow.
		/// </summary>
		[HttpGet]
        [Authorize(Roles = "admin")]
		 public ActionResult ExternalComponentEdit(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			var sensors = DbService.Sensor.SelectSensors();
			// Looks the component up by the NameId and flow number from the route.
			var model = ExternalComponentViewModel.Init(calcOptions.ExternalComponents.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber), sensors, ComponentNames, FlowNames);

			return View(model);
		}


		/// <summary>
		/// Saves external component with collection by name id and flow.
		/// </summary>
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken]
		public ActionResult ExternalComponentEdit(string nameId, int flowNumber, ExternalComponentViewModel collection)
		{
			if (ModelState.IsValid)
			{
				var calcOptions = DbService.Option.SelectCalcOptions();
				var sensors = DbService.Sensor.SelectSensors();
				// Looks up the stored component by the posted NameId and FlowNumber rather than
				// the route parameters. It captures the old state as a view model before the loop
				// below changes it.
				var original = ExternalComponentViewModel.Init(calcOptions.ExternalComponents.FirstOrDefault(x => x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber), sensors, null, null);
				original.SerializationMode = true;
				collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention
				{
					InterventionCode = InterventionCode.ExternalComponentEdited,
					OldObjectValue = original,
					NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())
				});
				// NameId and FlowNumber act as the key, so only Concentration and SourceId are
				// changed, on every stored entry matching that key.
				foreach (var external in calcOptions.ExternalComponents)
				{
					if (external.NameId == collection.NameId && external.FlowNumber == collection.FlowNumber)
					{
						external.Concentration = collection.Concentration;
						external.SourceId = collection.SourceId;
					}
				}
				DbService.Option.UpdateCalcOptions(calcOptions);

				SendSilentMessage("send_intervention", 0, 0);

				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}

			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;

			return View(collection);
		}


		/// <summary>
		/// Opens page for deleting external component by name id and flow.
		/// </summary>
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ExternalComponentDelete(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			var sensors = DbService.Sensor.SelectSensors();
			// Builds the confirmation view from the stored component matching the route values,
			// without name lists.
			var model = ExternalComponentViewModel.Init(calcOptions.ExternalComponents.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber), sensors, null, null);
			
			return View(model);
		}

	}
}
