/*
 * Handles the admin settings pages for relative response factors, a chromatogram detail view, PUK
 * valve lines, component groups and component transformation formulas. Most write actions follow
 * one sequence. They load the current record, validate the posted model, snapshot the old state as
 * a view model with SerializationMode set, and write the change. They then snapshot the new state,
 * insert an Intervention record holding both snapshots, and call
 * SendSilentMessage("send_intervention"). Response factor edits and deletes snapshot the whole
 * owning relative response table rather than the single factor. Failed checks either redisplay the
 * posted model with an error flash or redirect to the owning edit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Veltatec.WebConsole.Models;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.Tools;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Настройки.
    /// </summary>
    public partial class SettingsController : BaseController
    {
        #region Response factor

        /// <summary>
        /// Builds the edit form from the stored factor, but the calibration type comes from the
        /// request rather than from the stored record, and it is passed to Init along with the
        /// component name lookup.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ResponseFactorEdit(Guid id, CalibrationType calibrationType)
        {
            var model = RelativeResponseFactorViewModel.Init(DbService.RelativeResponseFactor.SelectRelativeResponseFactorById(id), calibrationType, ComponentNames);

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ResponseFactorEdit(Guid id, RelativeResponseFactorViewModel collection)
        {
            // The name lookup is not posted back by the form, so it is reattached before any of
            // the View(collection) returns below redisplay the form.
            collection.ComponentNamesInstance = ComponentNames;

            if (!ModelState.IsValid)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return View(collection);
            }

            // The table is loaded by the posted RelativeResponseTableId. A table flagged IsUsed is
            // read-only, so the request is sent back to the table page without saving.
            var table = DbService.RelativeResponseTable.SelectRelativeResponseTableById(collection.RelativeResponseTableId);
            if (table.IsUsed)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsRelativeResponseTableReadonly);
                return RedirectToAction("RelativeResponseTableEdit", new { id = collection.RelativeResponseTableId });
            }

            // A NameId may appear only once per table. The factor being edited is excluded by Id,
            // so for factors A (Id1) and B (Id2), renaming Id2 to A fails while saving Id2 as B
            // passes.
            if (table.ResponseFactors.Any(x => x.NameId == collection.NameId && x.Id != collection.Id))
            {
                ShowMessageError(Resources.Resources.FlashingSettingsResponseFactorExistingNameId);
                return View(collection);
            }

            // A factor cannot be expressed relative to itself, so NameId and ByNameId must differ.
            if (collection.NameId == collection.ByNameId)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsResponseFactorSameNameIds);
                return View(collection);
            }

            RelativeResponseFactor responseFactor;

            // For external calibration the stored values are FactorK fixed at 1 plus the posted
            // MultiplierK; no N terms are written.
            if (collection.CalibrationType == CalibrationType.External)
            {
                // Внешняя калибровка
                responseFactor = new RelativeResponseFactor()
                {
                    Id = id,
                    RelativeResponseTableId = collection.RelativeResponseTableId,
                    NameId = collection.NameId,
                    ByNameId = collection.ByNameId,
                    Values = new Dictionary<string, double>
                    {
                        {"FactorK", 1 },
                        {"MultiplierK", collection.MultiplierK }
                    }
                };
            }
            else if (collection.CalibrationType == CalibrationType.Autonomous)
            {
                // Autonomous calibration stores both the K and N pairs, with each factor fixed at
                // 1 and each multiplier taken from the form.
                responseFactor = new RelativeResponseFactor()
                {
                    Id = id,
                    RelativeResponseTableId = collection.RelativeResponseTableId,
                    NameId = collection.NameId,
                    ByNameId = collection.ByNameId,
                    Values = new Dictionary<string, double>
                    {
                        {"FactorK", 1 },
                        {"MultiplierK", collection.MultiplierK },
                        {"FactorN", 1 },
                        {"MultiplierN", collection.MultiplierN }
                    }
                };
            }
            else
            {
                // Any calibration type other than External or Autonomous is rejected before
                // anything is written.
                ShowMessageError(Resources.Resources.FlashingSettingsUnknownCalibrationType);
                return View(collection);
            }

            // Готовим старую модель для интервенции
            var oldModel = RelativeResponseTableViewModel.Init(
                table,
                DbService.Chromatogram.SelectChromatogram(table.ChromatogramId1),
               DbService.Chromatogram.SelectChromatogram(table.ChromatogramId2),
               DbService.Chromatogram.SelectChromatogram(table.ChromatogramId3),
               ComponentNames,
               FlowNames);

            // Обновляем данные
            DbService.RelativeResponseFactor.UpdateRelativeResponseFactor(responseFactor);

            // Готовим новую модель для интервенции
            var newModel = RelativeResponseTableViewModel.Init(DbService.RelativeResponseTable.SelectRelativeResponseTableById(collection.RelativeResponseTableId));
            // The new snapshot is built from the reloaded table alone, so the three chromatograms
            // are copied from the old snapshot. The update writes only the factor and does not
            // touch them.
            newModel.Chromatogram1 = oldModel.Chromatogram1;
            newModel.Chromatogram2 = oldModel.Chromatogram2;
            newModel.Chromatogram3 = oldModel.Chromatogram3;
            // SerializationMode is set on every nested factor model as well as on both table
            // models, so both snapshots are stored with all levels in the same mode.
            foreach (var responseFactorModel in oldModel.ResponseFactors)
            {
                responseFactorModel.SerializationMode = true;
            }
            oldModel.SerializationMode = true;
            foreach (var responseFactorModel in newModel.ResponseFactors)
            {
                responseFactorModel.SerializationMode = true;
            }
            newModel.SerializationMode = true;

            // Сохраняем интервенцию
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.CalibrationEdited,
                OldObjectValue = oldModel,
                NewObjectValue = newModel,
                UserName = String.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });
            // The signal is sent only after the intervention row has been inserted.
            SendSilentMessage("send_intervention");

            // A successful edit redirects to the table page without a success flash; the delete
            // action below does show one.
            return RedirectToAction("RelativeResponseTableEdit", new { id = collection.RelativeResponseTableId });
        }

        /// <summary>
        /// The delete confirmation page uses the same view model construction as the edit page,
        /// with the calibration type again taken from the request.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ResponseFactorDelete(Guid id, CalibrationType calibrationType)
        {
            var model = RelativeResponseFactorViewModel.Init(DbService.RelativeResponseFactor.SelectRelativeResponseFactorById(id), calibrationType, ComponentNames);

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ResponseFactorDelete(Guid id, RelativeResponseFactorViewModel collection)
        {
            // Готовим старую модель для интервенции
            var rrt = DbService.RelativeResponseTable.SelectRelativeResponseTableById(collection.RelativeResponseTableId);
            // The old snapshot is built before the IsUsed check, so it is also computed when the
            // delete is refused.
            var oldModel = RelativeResponseTableViewModel.Init(
                rrt,
                DbService.Chromatogram.SelectChromatogram(rrt.ChromatogramId1),
               DbService.Chromatogram.SelectChromatogram(rrt.ChromatogramId2),
               DbService.Chromatogram.SelectChromatogram(rrt.ChromatogramId3),
               ComponentNames,
               FlowNames);

            // The table id is kept separately for the redirects because it is needed after the
            // factor row is deleted.
            var rrtId = collection.RelativeResponseTableId;

            // A table marked as used is read-only, as in the edit action.
            if (rrt.IsUsed)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsRelativeResponseTableReadonly);
                return RedirectToAction("RelativeResponseTableEdit", new { id = rrtId });
            }
            // The row is deleted by the posted collection.Id, not by the route id parameter.
            DbService.RelativeResponseFactor.DeleteRelativeResponseFactorById(collection.Id);

            // Готовим новую модель для интервенции
            var rrtUpd = DbService.RelativeResponseTable.SelectRelativeResponseTableById(collection.RelativeResponseTableId);
            // As in the edit action, the reloaded table is initialised without chromatograms, and
            // they are copied from the old snapshot.
            var newModel = RelativeResponseTableViewModel.Init(rrtUpd);
            newModel.Chromatogram1 = oldModel.Chromatogram1;
            newModel.Chromatogram2 = oldModel.Chromatogram2;
            newModel.Chromatogram3 = oldModel.Chromatogram3;
            foreach (var responseFactorModel in oldModel.ResponseFactors)
            {
                responseFactorModel.SerializationMode = true;
            }
            oldModel.SerializationMode = true;
            foreach (var responseFactorModel in newModel.ResponseFactors)
            {
                responseFactorModel.SerializationMode = true;
            }
            newModel.SerializationMode = true;

            // Сохраняем интервенцию
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.CalibrationEdited,
                OldObjectValue = oldModel,
                NewObjectValue = newModel,
                UserName = String.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });
            SendSilentMessage("send_intervention");

            // Сообщения в веб интерфейс
            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            // Both the refused and the successful delete return to the owning table's edit page.
            return RedirectToAction("RelativeResponseTableEdit", new { id = rrtId });
        }

        #endregion

        #region Proof

        /// <summary>
        /// Shows one chromatogram with its peaks. When the id is not found, it falls back to the
        /// relative response table list.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult Details(Guid id)
        {
            var ro = DbService.Option.SelectReportOptions();

            var chr = DbService.Chromatogram.SelectChromatogramWithPeaks(id);
            if (chr == null)
            {
                return RedirectToAction("RelativeResponseTable");
            }

            // When grouped components are hidden, any peak whose NameId belongs to a component
            // group for this chromatogram's flow is removed before the view model is built.
            if (Options.HideGroupedComponents)
            {
                var grouped_peaks = DbService.ComponentGroup.SelectGroupedComponents(chr.FlowNumber);
                chr.Peaks = chr.Peaks.Where(x => !grouped_peaks.Contains(x.NameId)).ToList();
            }

            var chromatogram = ChromatogramViewModel.Init(chr, ComponentNames, FlowNames, ro.Device, ro.Footer);
            // Properties are kept only if listed in Options.Properties and are ordered by their
            // position in that list. With Options.Properties = [P3, P1] and chromatogram
            // properties P1, P2, P3, the result is P3, P1.
            chromatogram.Properties = chromatogram.Properties
                .Where(x => Options.Properties.Contains(x.NameId)).OrderBy(x => Options.Properties.IndexOf(x.NameId)).ToList();

            return View(chromatogram);
        }

        #endregion

        #region PUK lines

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult PUK()
        {
            // Loads the stored PUK options and pairs them with flow names for display.
            var model = PUKViewModel.Init(DbService.Option.SelectPUKOptions(), FlowNames);

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult PUK(PUKViewModel collection)
        {
            // Flow names are not posted back, so they are reattached for both the success and the
            // error view.
            collection.FlowNamesInstance = FlowNames;

            if (ModelState.IsValid)
            {
                // The valve table has exactly FlowCount rows. Posted rows for flows at or beyond
                // that count are dropped, so lowering FlowCount discards their valve settings.
                var options = new PUKOptions
                {
                    FlowCount = collection.FlowCount,
                    IsDefaultClosed = collection.IsDefaultClosed,
                    ValveNumbers = new int[collection.FlowCount][]
                };
                // Each flow starts with the single placeholder value -1, which is what a flow with
                // no usable posted row keeps.
                for (var i = 0; i < options.ValveNumbers.Length; i++)
                {
                    options.ValveNumbers[i] = new[] { -1 };
                }

                if (collection.ValveNumberViews != null)
                {
                    foreach (var valveView in collection.ValveNumberViews)
                    {
                        // A posted row is applied only if it is non-null, its FlowNumber fits
                        // inside the table, and it carries at least one valve number.
                        if (valveView != null && valveView.FlowNumber < options.ValveNumbers.Length
                            && (valveView.ValveNumbers?.Length ?? 0) > 0)
                        {
                            // A one-element list is stored unchanged, so a lone -1 survives.
                            // Longer lists lose their negative entries: [3, -1, 5] becomes [3, 5],
                            // and [-1, -1] becomes an empty array.
                            if (valveView.ValveNumbers.Length == 1)
                            {
                                options.ValveNumbers[valveView.FlowNumber] = valveView.ValveNumbers;
                            }
                            else
                            {
                                options.ValveNumbers[valveView.FlowNumber] = valveView.ValveNumbers.Where(x => x >= 0).ToArray();
                            }
                        }
                    }
                }

                DbService.Option.UpdatePUKOptions(options);

                // The model is rebuilt from the saved options so the page shows the normalised
                // values, not the raw post.
                collection = PUKViewModel.Init(options, FlowNames);

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            }
            else
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            }

            return View(collection);
        }

        #endregion

        #region Component Group

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentGroup(int? page)
        {
            // Page numbers default to 1 and the page size is fixed at 25.
            var page_s = DbService.ComponentGroup.SelectComponentGroup(page ?? 1, 25);

            // The paging metadata is copied unchanged, and only the items are converted into view
            // models with resolved component and flow names.
            var page_f = new Page<Models.ViewModels.ComponentGroupViewModel>
            {
                CurrentPage = page_s.CurrentPage,
                ItemsPerPage = page_s.ItemsPerPage,
                TotalItems = page_s.TotalItems,
                TotalPages = page_s.TotalPages,
                Items = page_s.Items.ConvertAll(x => new Models.ViewModels.ComponentGroupViewModel(x, ComponentNames, FlowNames))
            };

            return View(page_f);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentGroupCreate()
        {
            // An empty model is used because a new group has no id, peaks or flow yet.
            var model = new ComponentGroupViewModel();

            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentGroupCreate(ComponentGroupViewModel collection)
        {
            if (ModelState.IsValid)
            {
                //проверка на уникальность имен в базе
                var list = DbService.ComponentGroup.SelectGroupNames();
                // A new group's NameId must not match another group or any component name id,
                // because both live in the same name space on chromatograms. The edit check below
                // applies the same rule.
                if (list.Select(x => x.Key).Contains(collection.NameId) || ComponentNames.GetResourcesList().Select(x => x.Key).Contains(collection.NameId))
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsGroupNameIdNotUnique);

                    return View(collection);
                }
                // The display Name only has to be unique among groups; unlike NameId, it is not
                // compared with component names.
                if (list.Select(x => x.Value).Contains(collection.Name))
                {
                    ShowMessageError(Resources.Resources.FlashingSettingsGroupNameNotUnique);

                    return View(collection);
                }

                // A new group starts with FlowNumber -1 and no peaks. The duplicate-peak check in
                // the edit action treats -1 as overlapping every flow.
                var component_group = new ComponentGroup
                {
                    Id = Guid.NewGuid(),
                    Name = collection.Name,
                    NameId = collection.NameId,
                    FlowNumber = -1
                };

                // The generated Id is copied onto the posted model so the intervention snapshot
                // identifies the group. The intervention is inserted before the group row is
                // created.
                collection.Id = component_group.Id;
                collection.SerializationMode = true;

                DbService.Intervention.InsertIntervention(new Intervention
                {
                    InterventionCode = InterventionCode.ComponentGroupAdded,
                    NewObjectValue = collection,
                    UserName = String.Format(UserNameString, User.Identity.Name, GetIPAddress())
                });

                DbService.ComponentGroup.CreateComponentGroup(component_group);
                SendSilentMessage("send_intervention");

                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);

                // After creation the user is taken to the edit page, where peaks and flow are set.
                return RedirectToAction("ComponentGroupEdit", new { id = component_group.Id });
            }

            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);

            return View(collection);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentGroupEdit(Guid id)
        {
            // A missing group yields a null model, which sends the user back to the group list.
            var model = ComponentGroupViewModel.Init(DbService.ComponentGroup.SelectComponentGroupById(id), ComponentNames, FlowNames);

            if (model == null)
            {
                return RedirectToAction("ComponentGroup");
            }
            return View(model);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentGroupEdit(Guid id, ComponentGroupViewModel collection)
        {
            // Both lookups are reattached because the form does not post them and several branches
            // below redisplay it.
            collection.ComponentNamesInstance = ComponentNames;
            collection.FlowNamesInstance = FlowNames;

            var component_group = DbService.ComponentGroup.SelectComponentGroupById(id);
            // An unknown id redirects to the GET edit action, which in turn redirects to the list
            // when the group cannot be loaded.
            if (component_group == null)
            {
                ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
                return RedirectToAction("ComponentGroupEdit", new { id });
            }
            // An invalid post redirects without an error flash, and the posted input is not
            // redisplayed.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("ComponentGroupEdit", new { id });
            }

            //проверка на уникальность имен в базе
            var list = DbService.ComponentGroup.SelectGroupNames(id.ToString());
            // The name list is requested with this group's id passed in, and the same NameId and
            // Name uniqueness rules as in creation are applied.
            if (list.Select(x => x.Key).Contains(collection.NameId) || ComponentNames.GetResourcesList().Select(x => x.Key).Contains(collection.NameId))
            {
                ShowMessageError(Resources.Resources.FlashingSettingsGroupNameIdNotUnique);

                return View(collection);
            }
            if (list.Select(x => x.Value).Contains(collection.Name))
            {
                ShowMessageError(Resources.Resources.FlashingSettingsGroupNameNotUnique);

                return View(collection);
            }

            // A missing peak list is treated as empty, so posting no peaks clears the group.
            if (collection.GroupPeaks == null)
            {
                collection.GroupPeaks = new List<string>();
            }

            // Another group conflicts when its flows overlap with this one, that is, when either
            // side is -1 or both use the same flow, and it shares a posted peak. For a group on
            // flow 2 with peak X, another group on flow 3 holding X is allowed, but one on -1 is
            // rejected. The error lists the clashing component names.
            if (collection.GroupPeaks.Count() > 0)
            {
                //проверка компонентов на наличие в других группах
                var component_group_tmp = DbService.ComponentGroup.SelectComponentGroups().Where(x => x.Id != collection.Id && (x.FlowNumber == -1 || collection.FlowNumber == -1 || x.FlowNumber == collection.FlowNumber)).SelectMany(y => y.ComponentGroupPeaks)
                    .Where(y => collection.GroupPeaks.Contains(y.NameId)).Distinct().ToList();
                if (component_group_tmp.Count > 0)
                {
                    ShowMessageError(string.Format(Resources.Resources.FlashingSettingsComponentGroupDuplicatePeaks, String.Join(", ", component_group_tmp.Select(x => ComponentNames.GetName(x.NameId)))));

                    return View(collection);
                }
            }

            // The old snapshot is taken before any field of the loaded entity is changed.
            var old_component_group = ComponentGroupViewModel.Init(component_group, ComponentNames, FlowNames);
            old_component_group.SerializationMode = true;

            bool is_new_peaks = false;
            component_group.Name = collection.Name;
            component_group.NameId = collection.NameId;


            // Peaks are rebuilt only when the count differs, a stored peak is missing from the
            // post, or the flow changed. Stored {A, B} posted as {B, A} on the same flow keeps the
            // existing rows. Rebuilt peaks get new ids and the posted flow, and is_new_peaks tells
            // the update to replace them.
            if (component_group.ComponentGroupPeaks.Count() != collection.GroupPeaks.Count() || component_group.ComponentGroupPeaks.Any(x => !collection.GroupPeaks.Contains(x.NameId)) || component_group.FlowNumber != collection.FlowNumber)
            {
                component_group.ComponentGroupPeaks = collection.GroupPeaks.Select(x => new ComponentGroupPeak
                {
                    Id = Guid.NewGuid(),
                    ComponentGroupId = id,
                    NameId = x,
                    FlowNumber = collection.FlowNumber,
                }).ToList();

                is_new_peaks = true;
            }

            // The flow is assigned only after the comparison above, because that comparison reads
            // the stored flow.
            component_group.FlowNumber = collection.FlowNumber;

            //интервенция
            var new_component_group = ComponentGroupViewModel.Init(component_group, ComponentNames, FlowNames);
            new_component_group.SerializationMode = true;
            // The intervention is inserted before the group row is updated.
            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.ComponentGroupEdited,
                OldObjectValue = old_component_group,
                NewObjectValue = new_component_group,
                UserName = String.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });

            DbService.ComponentGroup.UpdateComponentGroup(component_group, is_new_peaks);
            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction("ComponentGroupEdit", new { id = id });
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentGroupDelete(Guid id)
        {
            // The confirmation view receives the stored entity directly, not a view model.
            var component_group = DbService.ComponentGroup.SelectComponentGroupById(id);

            return View(component_group);
        }

        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ComponentGroupDelete(Guid id, FormCollection collection)
        {
            // The snapshot is taken before deletion so the intervention can record what was
            // removed.
            var old_component_group = ComponentGroupViewModel.Init(DbService.ComponentGroup.SelectComponentGroupById(id), ComponentNames, FlowNames);
            old_component_group.SerializationMode = true;

            DbService.Intervention.InsertIntervention(new Intervention
            {
                InterventionCode = InterventionCode.ComponentGroupDeleted,
                OldObjectValue = old_component_group,
                UserName = String.Format(UserNameString, User.Identity.Name, GetIPAddress())
            });
            DbService.ComponentGroup.DeleteComponentGroup(id);
            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction("ComponentGroup");
        }

        #endregion

        /// <summary>
        /// Returns the used peaks as JSON. AllowGet is needed because MVC refuses JSON responses to
        /// GET requests without it.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public ActionResult GetUsedComponents()
        {
            return Json(DbService.Chromatogram.SelectUsedPeaks(), JsonRequestBehavior.AllowGet);
        }

        #region Формулы перерасчета компонентов

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentTransformation()
        {
            // Null results from either query are replaced with empty lists so ConvertAll below
            // cannot fail, and each transformation view model receives the full sensor list.
            var modelSources = DbService.Sensor.SelectSensors() ?? new List<Veltatec.DataBase.Models.Sensor>();
            var modelComponents = DbService.ComponentTransformation.SelectComponentTransformations() ?? new List<Veltatec.DataBase.Models.ComponentTransformation>();

            var model = new Models.ViewModels.ComponentTransformationsViewModel
            {
                ComponentTransformations = modelComponents.ConvertAll(x => new ComponentTransformationViewModel(x, modelSources, ComponentNames, FlowNames))
            };

            return View(model);
        }

        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ComponentTransformationCreate()
        {
            // The creation page starts from an empty transformation model.
            var model = new ComponentTransformationViewModel();

            return View(model);
        }

        #endregion
    }
}
