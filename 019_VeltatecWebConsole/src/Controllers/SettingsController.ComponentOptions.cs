/*
 * Admin-only MVC actions that maintain lists inside the calculation options (external components,
 * component units, ranges and time biases) and the web console options. Every calc POST that saves
 * follows the same order: load the options with SelectCalcOptions, record an Intervention holding
 * the old and/or new view model, change the list in memory, write the whole options object back
 * with UpdateCalcOptions, send the silent "send_intervention" message, then flash success and
 * redirect to Calc. The Intervention is inserted before the options are saved, so the log entry
 * exists even if the save then throws. GET actions build view models either from the stored entry
 * or from the ComponentNames/FlowNames lookups.
 */
using System;
using Veltatec.DataBase;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.DataBase.Models;
using MvcFlash.Core;

namespace Veltatec.WebConsole.Controllers
{
	public partial class SettingsController : BaseController
	{
		/// <summary>
		/// Deletes every external component whose NameId and FlowNumber equal those of the posted
		/// model; the deleted values are logged as OldObjectValue first.
		/// </summary>
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ExternalComponentDelete(string nameId, int flowNumber, ExternalComponentViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			// SerializationMode is set to true on every view model in this file just before it is
			// stored in an Intervention.
			collection.SerializationMode = true;
			DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldExternalComponentDelete, OldObjectValue = collection,
				UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
			// The filter keeps everything that does not match, so if nothing matches the list is
			// unchanged, yet the intervention is still logged and success is still shown. All
			// duplicates with the same key are removed together.
			calcOptions.ExternalComponents = calcOptions.ExternalComponents.Where(x => !(x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber)).ToList();
			// The whole options object is written back, not just the changed list.
			DbService.Option.UpdateCalcOptions(calcOptions);
			// Sent only after the options update has been called.
			SendSilentMessage("send_intervention");
			ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
			return RedirectToAction("Calc");

		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentUnitCreate()
		{
			// A blank form that carries only the component and flow choices.
			var viewModel = new ComponentUnitViewModel(ComponentNames, FlowNames);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentUnitCreate(ComponentUnitViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			if (ModelState.IsValid)
			{
				// The stored entity is built from the posted fields before the duplicate check so
				// that check and insert use the same key.
				var model = new ComponentUnit{ NameId = collection.NameId, Unit = collection.Unit, FlowNumber = collection.FlowNumber };
                // A negative FlowNumber acts as a wildcard on either side. Example: an existing
                // (CO2, -1) blocks a new (CO2, 2); an existing (CO2, 1) allows a new (CO2, 2); a
                // new (CO2, -1) is blocked by any CO2 entry.
                if (calcOptions.ComponentUnits.Where(x => x.NameId == model.NameId && (x.FlowNumber < 0 || model.FlowNumber < 0 || x.FlowNumber == model.FlowNumber)).Any())
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                    // The lookup lists are reassigned before the form is shown again; the same is
                    // done on every redisplay below that uses these lists.
                    collection.ComponentNamesInstance = ComponentNames;
                    collection.FlowNamesInstance = FlowNames;
                    return View(collection);

                }

                collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentUnitCreate, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
				calcOptions.ComponentUnits.Add(model);
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			// Reached only when model validation fails; nothing is logged or saved.
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentUnitEdit(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			// List.Find returns null when no entry matches the route values, and that null is what
			// Init receives.
			var viewModel = ComponentUnitViewModel.Init(calcOptions.ComponentUnits.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber), ComponentNames, FlowNames);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentUnitEdit(string nameId, int flowNumber, ComponentUnitViewModel collection)
		{
			if (ModelState.IsValid)
			{
				var calcOptions = DbService.Option.SelectCalcOptions();
				// The entry is located by the posted NameId and FlowNumber, not by the route
				// values; FirstOrDefault yields null when none match.
				var oldVersion = calcOptions.ComponentUnits.FirstOrDefault(x =>
					x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber);
				var oldViewModel = ComponentUnitViewModel.Init(oldVersion);
				oldViewModel.SerializationMode = true;
				collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentUnitEdit, OldObjectValue = oldViewModel, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});                
				// Only Unit is overwritten, so an edit cannot move an entry to another name or
				// flow. Every entry with the key is updated; with no match nothing changes but the
				// intervention is still recorded.
				foreach (var key in calcOptions.ComponentUnits)
				{
					if (key.NameId == collection.NameId && key.FlowNumber == collection.FlowNumber)
						key.Unit = collection.Unit;
				}
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentUnitDelete(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			// Init is called without lookup lists here, unlike the edit view.
			var viewModel = ComponentUnitViewModel.Init(calcOptions.ComponentUnits.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber));
			return View(viewModel);
		}


		
		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentUnitDelete(string nameId, int flowNumber, ComponentUnitViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			collection.SerializationMode = true;
			DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentUnitDelete, OldObjectValue = collection,
				UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
			// Same filter rule as the external component delete: all entries with the posted key
			// go, and no match leaves the list as it was.
			calcOptions.ComponentUnits = calcOptions.ComponentUnits.Where(x => !(x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber)).ToList();
			DbService.Option.UpdateCalcOptions(calcOptions);
			SendSilentMessage("send_intervention");
			ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
			return RedirectToAction("Calc");

		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentRangeCreate()
		{
			// Same blank-form pattern as the unit create action, for a lower/upper range entry.
			var viewModel = new ComponentRangeViewModel(ComponentNames, FlowNames);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentRangeCreate(ComponentRangeViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			if (ModelState.IsValid)
			{
				// Both bounds are copied as posted; this action does not compare them with each
				// other.
				var model = new ComponentRange{ NameId = collection.NameId, LowerRange = collection.LowerRange, UpperRange = collection.UpperRange, FlowNumber = collection.FlowNumber };
                // Same wildcard rule as for units: a negative FlowNumber on either the stored or
                // the new entry counts as a conflict with any flow of that component.
                if (calcOptions.ComponentRanges.Where(x => x.NameId == model.NameId && (x.FlowNumber < 0 || model.FlowNumber < 0 || x.FlowNumber == model.FlowNumber)).Any())
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                    collection.ComponentNamesInstance = ComponentNames;
                    collection.FlowNamesInstance = FlowNames;
                    return View(collection);
                }

                collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentRangeCreate, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
				calcOptions.ComponentRanges.Add(model);
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentRangeEdit(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			var viewModel = ComponentRangeViewModel.Init(calcOptions.ComponentRanges.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber), ComponentNames, FlowNames);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentRangeEdit(string nameId, int flowNumber, ComponentRangeViewModel collection)
		{
			if (ModelState.IsValid)
			{
				var calcOptions = DbService.Option.SelectCalcOptions();
				// Lookup again uses the posted key, so the route values only serve to reach this
				// action.
				var oldVersion = calcOptions.ComponentRanges.FirstOrDefault(x => x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber);
				var oldViewModel = ComponentRangeViewModel.Init(oldVersion);
				oldViewModel.SerializationMode = true;
				collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentRangeEdit, OldObjectValue = oldViewModel, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
				// Both bounds of every matching entry are replaced together; NameId and FlowNumber
				// stay as they were.
				foreach (var key in calcOptions.ComponentRanges)
				{
					if (key.NameId == collection.NameId && key.FlowNumber == collection.FlowNumber)
					{
						key.LowerRange = collection.LowerRange;
						key.UpperRange = collection.UpperRange;
					}
				}
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.FlowNamesInstance = FlowNames;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentRangeDelete(string nameId, int flowNumber)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			var viewModel = ComponentRangeViewModel.Init(calcOptions.ComponentRanges.Find(x => x.NameId == nameId && x.FlowNumber == flowNumber));
			return View(viewModel);
		}


		
		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentRangeDelete(string nameId, int flowNumber, ComponentRangeViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			collection.SerializationMode = true;
			DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentRangeDelete, OldObjectValue = collection,
				UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
			// Removes every range with the posted NameId and FlowNumber.
			calcOptions.ComponentRanges = calcOptions.ComponentRanges.Where(x => !(x.NameId == collection.NameId && x.FlowNumber == collection.FlowNumber)).ToList();
			DbService.Option.UpdateCalcOptions(calcOptions);
			SendSilentMessage("send_intervention");
			ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
			return RedirectToAction("Calc");

		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentTimeBiasCreate()
		{
			// Time biases are keyed by component and method instead of flow, so the form gets
			// _veltatecInfo instead of the flow names.
			var viewModel = new ComponentTimeBiasViewModel(ComponentNames, _veltatecInfo);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentTimeBiasCreate(ComponentTimeBiasViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			if (ModelState.IsValid)
			{
				// Standard is the only value besides the key.
				var model = new ComponentTimeBias{ NameId = collection.NameId, Method = collection.Method, Standard = collection.Standard };
				// Unlike units and ranges there is no wildcard: only an exact NameId and Method
				// pair counts as a duplicate.
				if (calcOptions.ComponentTimeBiases.Any(x => x.NameId == model.NameId && x.Method == model.Method))
				{
					ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
					collection.ComponentNamesInstance = ComponentNames;
					// Both lookups are restored on this error path as on the invalid-model path
					// below.
					collection.VeltatecInfoProvider = _veltatecInfo;
					return View(collection);

				}

				collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentTimeBiasCreate, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
				calcOptions.ComponentTimeBiases.Add(model);
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.VeltatecInfoProvider = _veltatecInfo;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentTimeBiasEdit(string nameId, string method)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			// As with units, Find gives null when no entry has this name and method.
			var viewModel = ComponentTimeBiasViewModel.Init(calcOptions.ComponentTimeBiases.Find(x => x.NameId == nameId && x.Method == method), ComponentNames, _veltatecInfo);
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentTimeBiasEdit(string nameId, string method, ComponentTimeBiasViewModel collection)
		{
			if (ModelState.IsValid)
			{
				var calcOptions = DbService.Option.SelectCalcOptions();
				var oldVersion = calcOptions.ComponentTimeBiases.FirstOrDefault(x => x.NameId == collection.NameId && x.Method == collection.Method);
				// The old snapshot is built with a null info provider; it is only used as the
				// logged OldObjectValue.
				var oldViewModel = ComponentTimeBiasViewModel.Init(oldVersion, ComponentNames, null);
				oldViewModel.SerializationMode = true;
				collection.SerializationMode = true;
				DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentTimeBiasEdit, OldObjectValue = oldViewModel, NewObjectValue = collection,
					UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
				// Only Standard changes; the NameId and Method key is left as is.
				foreach (var key in calcOptions.ComponentTimeBiases)
				{
					if (key.NameId == collection.NameId && key.Method == collection.Method)
						key.Standard = collection.Standard;
				}
				DbService.Option.UpdateCalcOptions(calcOptions);
				SendSilentMessage("send_intervention");
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Calc");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			collection.ComponentNamesInstance = ComponentNames;
			collection.VeltatecInfoProvider = _veltatecInfo;
			return View(collection);
		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult ComponentTimeBiasDelete(string nameId, string method)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			// The delete view gets a null info provider, matching the old snapshot built in the
			// edit action.
			var viewModel = ComponentTimeBiasViewModel.Init(calcOptions.ComponentTimeBiases.Find(x => x.NameId == nameId && x.Method == method), ComponentNames, null);
			return View(viewModel);
		}


		
		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult ComponentTimeBiasDelete(string nameId, string method, ComponentTimeBiasViewModel collection)
		{
			var calcOptions = DbService.Option.SelectCalcOptions();
			collection.SerializationMode = true;
			DbService.Intervention.InsertIntervention(new Intervention {InterventionCode = InterventionCode.OldComponentTimeBiasDelete, OldObjectValue = collection,
				UserName = string.Format(UserNameString, User.Identity.Name, GetIPAddress())});
			// Removes every time bias with the posted NameId and Method.
			calcOptions.ComponentTimeBiases = calcOptions.ComponentTimeBiases.Where(x => !(x.NameId == collection.NameId && x.Method == collection.Method)).ToList();
			DbService.Option.UpdateCalcOptions(calcOptions);
			SendSilentMessage("send_intervention");
			ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
			return RedirectToAction("Calc");

		}

		
		
		[HttpGet]
		[Authorize(Roles = "admin")]
		public ActionResult Console()
		{
			// Built from the stored web options, not from the calc options used above.
			var viewModel = ConsoleViewModel.Init(DbService.Option.SelectWebOptions());
			return View(viewModel);
		}


		
		
		[HttpPost]
		[Authorize(Roles = "admin")]
		[ValidateAntiForgeryToken()]
		public ActionResult Console(ConsoleViewModel collection)
		{
			if (ModelState.IsValid)
			{
				// A new WebOptions object replaces the stored one outright.
				// EnableManualCalibrationActivation comes from the current Options, not the form,
				// so it keeps its value. Components, Properties and Actions keep only the NameIds
				// marked Visible. A flow is kept if it is visible or has a non-blank name, with
				// Second set to "1" or "0". Example: hidden flow 3 named "Line B" becomes (3, "0",
				// "Line B"), while hidden flow 4 with a blank name is dropped.
				var model = new WebOptions
				{
					CultureName = collection.CultureName,
					NumberOfDigits = collection.NumberOfDigits,
					HomeRefreshRate = collection.HomeRefreshRate,
					RoundGOST = collection.RoundGOST,
					RoundPCPGOST = collection.RoundPCPGOST,
					HideGroupedComponents = collection.HideGroupedComponents,
					ShowTransformedComponentsRawValues = collection.ShowTransformedComponentsRawValues,
					EnableManualCalibrationActivation = Options.EnableManualCalibrationActivation,
					Components = collection.Components.Where(x => x.Visible).Select(x => x.NameId).ToList(),
					Properties = collection.Properties.Where(x => x.Visible).Select(x => x.NameId).ToList(),
					FlowNames = collection.FlowNames.Where(x => x.Visible || !string.IsNullOrWhiteSpace(x.Name))
						.Select(x => new Triple<int, string, string> {First = x.FlowNumber, Second = x.Visible ? "1" : "0", Third = x.Name}).ToList(),
					Actions = collection.Actions.Where(x => x.Visible).Select(x => x.NameId).ToList(),
				};
				// SetWebOptions runs before the database update. Unlike the calc actions, no
				// Intervention is recorded and no silent message is sent. The redirect goes back
				// to Console rather than Calc.
				SetWebOptions(model);
				DbService.Option.UpdateWebOptions(model);
				ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
				return RedirectToAction("Console");
			}
			ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
			// The posted model is returned as is; no lookup lists are reassigned on this path.
			return View(collection);
		}


	}
}
