/*
 * Lets administrators maintain relative response tables: delete a table, edit its response
 * factors, swap one of its three chromatograms, and add a single factor. Each change builds a
 * before-and-after snapshot of the table with RelativeResponseTableViewModel.Init and sets
 * SerializationMode on the snapshot and each of its factors. It stores the snapshots in an
 * Intervention record carrying the user name and IP address, then calls
 * SendSilentMessage("send_intervention"). Chromatogram selection is split over two steps. The
 * select action pages through stored chromatograms with date and flow filters, and the add action
 * validates the chosen chromatogram and writes it into slot 1, 2 or 3. The table id and slot index
 * travel between these steps as route values and ViewBag entries.
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Models.ViewModels;
using Veltatec.WebConsole.Resources;
using MvcFlash.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Controllers
{
    public partial class SettingsController : BaseController
    {
        /// <summary>
        /// Deletes a table after recording its full state, including its three chromatograms, as
        /// the old value of a DeleteRelativeResponseTable intervention.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult RelativeResponseTableDelete(
            Guid id, FormCollection collection)
        {
            // The table is loaded before deletion because the audit snapshot needs its factors and
            // chromatogram ids; the result is dereferenced directly below.
            RelativeResponseTable currRestCalcTable = DbService
                .RelativeResponseTable.SelectRelativeResponseTableById(id);
            RelativeResponseTableViewModel oldRestCalcTableInfo = RelativeResponseTableViewModel
                .Init(
                    currRestCalcTable,
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId1),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId2),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId3));

            // Every factor view model, as well as the table view model, gets SerializationMode set
            // before the snapshot is handed to the intervention record.
            foreach (var respFact in oldRestCalcTableInfo.ResponseFactors)
            {
                respFact.SerializationMode = true;
            }
            oldRestCalcTableInfo.SerializationMode = true;

            // The intervention is inserted before the delete, so the snapshot reflects the table
            // as it existed; only an old value is set because nothing remains afterwards.
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.DeleteRelativeResponseTable,
                OldObjectValue = oldRestCalcTableInfo,
                UserName = string.Format(UserNameString,
                    User.Identity.Name, GetIPAddress(null)),
            });
            // Removal happens only after the audit row exists, so a failure while building or
            // inserting the snapshot leaves the table in place.
            DbService.RelativeResponseTable.DeleteRelativeResponseTableById(id);

            // The same silent message follows every successful intervention insert in this
            // controller.
            SendSilentMessage("send_intervention");

            ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
            // Redirects to the table list action rather than rendering a view, so a browser
            // refresh does not resend the POST.
            return RedirectToAction("RelativeResponseTable");
        }

        /// <summary>
        /// Shows the factor editing form for one table, built from the table's three chromatograms
        /// (loaded with their peaks), its current factors, the shared factor calculator and the
        /// table's calibration type.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ResponseFactorsEdit(Guid relativeResponseTableId)
        {
            RelativeResponseTable currRestCalcTable = DbService
                .RelativeResponseTable.SelectRelativeResponseTableById(relativeResponseTableId);

            // Unlike the audit snapshots, which use SelectChromatogram, this view model needs peak
            // data, so SelectChromatogramWithPeaks is used for all three slots.
            RelativeResponseFactorsCreationViewModel collection =
                new RelativeResponseFactorsCreationViewModel(
                    currRestCalcTable.Id,
                    new List<Chromatogram>
                    {
                        DbService.Chromatogram.SelectChromatogramWithPeaks(
                            currRestCalcTable.ChromatogramId1),
                        DbService.Chromatogram.SelectChromatogramWithPeaks(
                            currRestCalcTable.ChromatogramId2),
                        DbService.Chromatogram.SelectChromatogramWithPeaks(
                            currRestCalcTable.ChromatogramId3),
                    },
                    currRestCalcTable.ResponseFactors,
                    _relativeResponseFactorsCalculator,
                    currRestCalcTable.CalibrationType);

            // Init returns an error message string; null or empty means the model is ready to
            // render.
            string initResult = collection.Init(ComponentNames);

            // On failure the message is flashed and the user goes back to the table's edit page
            // instead of seeing a partly built form.
            if (!string.IsNullOrEmpty(initResult))
            {
                ShowMessageError(initResult);
                return RedirectToAction(
                    "RelativeResponseTableEdit",
                    new { id = relativeResponseTableId });
            }

            return View(collection);
        }

        /// <summary>
        /// Replaces all factors of a table with the ones posted from the edit form, then audits the
        /// change as an EditRelativeResponseTable intervention with old and new snapshots.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ResponseFactorsEdit(
            RelativeResponseFactorsCreationViewModel collection)
        {
            // The old snapshot is taken before any factor is deleted, so it still lists the
            // previous factors.
            RelativeResponseTable currRestCalcTable = DbService
                .RelativeResponseTable.SelectRelativeResponseTableById(
                    collection.RelativeResponseTableId);
            RelativeResponseTableViewModel oldRestCalcTableInfo = RelativeResponseTableViewModel
                .Init(
                    currRestCalcTable,
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId1),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId2),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId3));

            // Every existing factor of the table is removed first; the loop below recreates only
            // those factors that were submitted and parse.
            DbService.RelativeResponseFactor.DeleteRelativeResponseFactorsByTableId(
                collection.RelativeResponseTableId);

            // The table is read again after the delete so restTable no longer carries the removed
            // factors; if it cannot be found the user is sent to the list.
            RelativeResponseTable restTable = DbService.RelativeResponseTable
                .SelectRelativeResponseTableById(collection.RelativeResponseTableId);

            if (restTable == null)
            {
                return RedirectToAction("RelativeResponseTable");
            }

            // Posted factor values pack the reference component id and the numbers into one string
            // separated by '|'.
            char[] sep = new char[] { '|' };
            bool anyFactorCreated = false;
            // Entries with null or empty values are skipped; each remaining key is the component
            // id of the factor (NameId).
            foreach (KeyValuePair<string, string> respFact
                in collection.SelectedFactors.Where(x => !String.IsNullOrEmpty(x.Value)))
            {
                RelativeResponseFactor resp;
                if (restTable.CalibrationType == CalibrationType.SimpleLinear)
                {
                    // With SimpleLinear the value is "ByNameId|K", split into at most two parts,
                    // so "C2|1.35" gives ByNameId "C2" and FactorK 1.35; "C2|1.3|x" leaves "1.3|x"
                    // as the second part, which fails to parse.
                    string[] byCompAndvalue = respFact.Value.Split(sep, 2);
                    // A missing separator or a number that does not parse under the current
                    // culture skips this factor silently instead of failing the whole request.
                    if (byCompAndvalue.Length != 2 ||
                        !Double.TryParse(byCompAndvalue[1], out double val))
                    {
                        continue;
                    }

                    // MultiplierK is not part of the packed value; it is looked up in MultipliersK
                    // under the same component key.
                    resp = new RelativeResponseFactor()
                    {
                        Id = Guid.NewGuid(),
                        RelativeResponseTableId = collection.RelativeResponseTableId,
                        NameId = respFact.Key,
                        ByNameId = byCompAndvalue[0],
                        Values = new Dictionary<string, double>()
                        {
                            { "FactorK", val },
                            { "MultiplierK",
                                collection.MultipliersK[respFact.Key] },
                        }
                    };
                }
                else if (restTable.CalibrationType == CalibrationType.Exponent)
                {
                    // With Exponent the value is "ByNameId|K|N" split into at most three parts, so
                    // "C2|1.2|0.9" gives FactorK 1.2 and FactorN 0.9.
                    string[] byCompAndvalue = respFact.Value.Split(sep, 3);
                    // All three parts must be present and both numbers must parse, otherwise this
                    // factor is skipped.
                    if (byCompAndvalue.Length != 3 ||
                        !Double.TryParse(byCompAndvalue[1], out double val1) ||
                        !Double.TryParse(byCompAndvalue[2], out double val2))
                    {
                        continue;
                    }

                    // Both multipliers come from the per-key dictionaries of the posted model,
                    // MultipliersK and MultipliersN.
                    resp = new RelativeResponseFactor()
                    {
                        Id = Guid.NewGuid(),
                        RelativeResponseTableId = collection.RelativeResponseTableId,
                        NameId = respFact.Key,
                        ByNameId = byCompAndvalue[0],
                        Values = new Dictionary<string, double>()
                        {
                            { "FactorK", val1 },
                            { "MultiplierK",
                                collection.MultipliersK[respFact.Key] },
                            { "FactorN", val2 },
                            { "MultiplierN",
                                collection.MultipliersN[respFact.Key] }
                        }
                    };
                }
                else
                {
                    // For any other calibration type the loop ends at the first entry, so no
                    // factor is created and the table is deactivated below.
                    break;
                }
                // Factors are written one at a time; anyFactorCreated records whether at least one
                // insert happened.
                DbService.RelativeResponseFactor.CreateRelativeResponseFactor(resp);
                anyFactorCreated = true;
            }

            // A table left with no factors after the edit is marked inactive and saved.
            if (!anyFactorCreated)
            {
                restTable.IsActive = false;
                DbService.RelativeResponseTable.UpdateRelativeResponseTable(restTable, true);
            }

            // The new snapshot is read from the database after all inserts and the possible
            // deactivation, so it shows the stored result; this Init call is given only the table.
            RelativeResponseTableViewModel newRestCalcTableInfo = RelativeResponseTableViewModel
                .Init(
                    DbService.RelativeResponseTable.SelectRelativeResponseTableById(
                        collection.RelativeResponseTableId));

            foreach (RelativeResponseFactorViewModel respFact
                in oldRestCalcTableInfo.ResponseFactors)
            {
                respFact.SerializationMode = true;
            }
            oldRestCalcTableInfo.SerializationMode = true;

            foreach (RelativeResponseFactorViewModel respFact
                in newRestCalcTableInfo.ResponseFactors)
            {
                respFact.SerializationMode = true;
            }
            newRestCalcTableInfo.SerializationMode = true;

            // The chromatogram entries of the new snapshot are copied from the old one, since this
            // edit does not change which chromatograms the table uses.
            newRestCalcTableInfo.Chromatogram1 = oldRestCalcTableInfo.Chromatogram1;
            newRestCalcTableInfo.Chromatogram2 = oldRestCalcTableInfo.Chromatogram2;
            newRestCalcTableInfo.Chromatogram3 = oldRestCalcTableInfo.Chromatogram3;

            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.EditRelativeResponseTable,
                OldObjectValue = oldRestCalcTableInfo,
                NewObjectValue = newRestCalcTableInfo,
                UserName = string.Format(UserNameString,
                    User.Identity.Name, GetIPAddress(null)),
            });

            SendSilentMessage("send_intervention");

            // Returns to the table's edit page in every case after the table was found, even when
            // some or all posted factors were skipped.
            return RedirectToAction(
                "RelativeResponseTableEdit",
                new { id = collection.RelativeResponseTableId });
        }

        /// <summary>
        /// Lists stored chromatograms for picking one into slot chromatogramIndex of a table,
        /// filtered by date range and flow and paged 25 per page.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTableSelectChromatogram(Guid relativeResponseTableId,
            int chromatogramIndex,
            DateTime? dateTimeFrom,
            DateTime? dateTimeTo,
            int? flow,
            int? page)
        {
            // Without a start date the range begins at midnight one month back; a request at 14:20
            // gets a start at 00:00 on the same day number of the previous month.
            if (!dateTimeFrom.HasValue)
            {
                dateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            }
            if (!dateTimeTo.HasValue)
            {
                // Without an end date the range ends at the current local time, so chromatograms
                // up to the moment of the request are included.
                dateTimeTo = DateTime.Now;
            }
            if (!flow.HasValue)
            {
                // Flow 0 is the default filter value passed to the query and to the range view
                // model.
                flow = 0;
            }

            // A missing page number means page 1; the page size is fixed at 25.
            NPoco.Page<Chromatogram> source = DbService.Chromatogram
                .SelectChromatogram(dateTimeFrom.Value, dateTimeTo.Value, flow.Value,
                (page ?? 1), 25);

            // The paging counters are copied unchanged from the database page, and each
            // Chromatogram is converted to a ChromatogramViewModel using the component and flow
            // name lookups.
            ChromatogramFilteredViewModel chromatograms =
                new ChromatogramFilteredViewModel()
                {
                    DateTimeRange = new DateTimeRangeViewModel(dateTimeFrom.Value,
                        dateTimeTo.Value, flow.Value, FlowNames),
                    Chromatogram = new NPoco.Page<ChromatogramViewModel>()
                    {
                        CurrentPage = source.CurrentPage,
                        ItemsPerPage = source.ItemsPerPage,
                        TotalItems = source.TotalItems,
                        TotalPages = source.TotalPages,
                        Items = source.Items.ConvertAll(
                                x => new ChromatogramViewModel(x, ComponentNames, FlowNames)),
                    }
                };

            // The filter values come from the range view model rather than the raw parameters, so
            // the view shows the defaults applied above.
            ViewBag.DateTimeFrom = chromatograms.DateTimeRange.DateTimeFrom;
            ViewBag.DateTimeTo = chromatograms.DateTimeRange.DateTimeTo;
            ViewBag.FlowNumber = chromatograms.DateTimeRange.FlowNumber;
            // The table id and slot index are passed through ViewBag so the view can carry them on
            // to the filter post and to the add action.
            ViewBag.RelativeResponseTableId = relativeResponseTableId;
            ViewBag.ChromatogramIndex = chromatogramIndex;

            return View(chromatograms);
        }

        /// <summary>
        /// Handles the filter form: a valid filter is turned into a redirect to the GET list with
        /// the new range and flow, and page reset to 1.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult RelativeResponseTableSelectChromatogram(
            Guid relativeResponseTableId,
            int chromatogramIndex,
            ChromatogramFilteredViewModel collection)
        {
            // Flow names are attached before validation because the posted model does not carry
            // them and the view needs them if the form is shown again.
            collection.DateTimeRange.FlowNamesInstance = FlowNames;
            if (ModelState.IsValid)
            {
                // Redirecting puts the filter into the query string, so paging links and refreshes
                // keep using it.
                return RedirectToAction(
                    "RelativeResponseTableSelectChromatogram",
                    new
                    {
                        relativeResponseTableId = relativeResponseTableId,
                        chromatogramIndex = chromatogramIndex,
                        dateTimeFrom = collection.DateTimeRange.DateTimeFrom,
                        dateTimeTo = collection.DateTimeRange.DateTimeTo,
                        flow = collection.DateTimeRange.FlowNumber,
                        page = 1,
                    });
            }

            // On invalid input the form is shown again with the posted values, and the table id
            // and slot are restored in ViewBag because the view relies on them.
            ViewBag.RelativeResponseTableId = relativeResponseTableId;
            ViewBag.ChromatogramIndex = chromatogramIndex;
            return View(collection);
        }

        /// <summary>
        /// Puts the chosen chromatogram into one slot of a table after checks, clears the table's
        /// factors, deactivates the table and audits the change.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult RelativeResponseTableAddChromatogram(
            Guid relativeResponseTableId, int chromatogramIndex, Guid chromatogramId,
            DateTime? dateTimeFrom, DateTime? dateTimeTo,
            int? flow, int? page)
        {
            // The slot index is clamped to 1..3, so 0 becomes 1 and 5 becomes 3; this keeps the
            // list index below inside 0..2.
            if (chromatogramIndex < 1)
            {
                chromatogramIndex = 1;
            }
            if (chromatogramIndex > 3)
            {
                chromatogramIndex = 3;
            }

            RelativeResponseTable currRestCalcTable = DbService
                .RelativeResponseTable.SelectRelativeResponseTableById(relativeResponseTableId);

            // A table id that no longer exists sends the user back to the table list.
            if (currRestCalcTable == null)
            {
                return RedirectToAction("RelativeResponseTable");
            }

            // The three current chromatogram ids in slot order; this list is edited below to form
            // the candidate set.
            List<Guid> currRestCalChromids = new List<Guid>
            {
                currRestCalcTable.ChromatogramId1,
                currRestCalcTable.ChromatogramId2,
                currRestCalcTable.ChromatogramId3
            };

            // A chromatogram already used in any slot, including the slot being replaced, is
            // rejected, and the user goes back to the selection page with the same filters and
            // page.
            if (currRestCalChromids.Contains(chromatogramId))
            {
                ShowMessageError(Resources.Resources.RelRespFactCalcSameChromaError);
                return RedirectToAction(
                    "RelativeResponseTableSelectChromatogram",
                    new
                    {
                        relativeResponseTableId = relativeResponseTableId,
                        chromatogramIndex = chromatogramIndex,
                        dateTimeFrom = dateTimeFrom,
                        dateTimeTo = dateTimeTo,
                        flow = flow,
                        page = page,
                    });
            }

            // The candidate set is the current ids with the chosen slot replaced; all three are
            // then loaded with peaks for the pre-check.
            currRestCalChromids[chromatogramIndex - 1] = chromatogramId;
            List<Chromatogram> chromatograms =
                currRestCalChromids.ConvertAll(x => DbService.Chromatogram
                                .SelectChromatogramWithPeaks(x));

            // PreCheckChromatograms returns an error message for an unusable combination; null or
            // empty means the candidate set passed.
            string checkResult =
                _relativeResponseFactorsCalculator.PreCheckChromatograms(chromatograms);

            // If the check fails, nothing is written and the user returns to the same selection
            // page.
            if (!string.IsNullOrEmpty(checkResult))
            {
                ShowMessageError(checkResult);
                return RedirectToAction(
                    "RelativeResponseTableSelectChromatogram",
                    new
                    {
                        relativeResponseTableId = relativeResponseTableId,
                        chromatogramIndex = chromatogramIndex,
                        dateTimeFrom = dateTimeFrom,
                        dateTimeTo = dateTimeTo,
                        flow = flow,
                        page = page,
                    });
            }

            // The old snapshot is taken from the unmodified table, before factors are removed and
            // before the slot id is changed.
            RelativeResponseTableViewModel oldRestCalcTableInfo = RelativeResponseTableViewModel
                .Init(
                    currRestCalcTable,
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId1),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId2),
                    DbService.Chromatogram.SelectChromatogram(
                        currRestCalcTable.ChromatogramId3));

            // Changing a chromatogram removes every factor of the table, both in the database and
            // in the in-memory entity, so the new snapshot and the update below see an empty
            // factor list.
            if (currRestCalcTable.ResponseFactors.Count > 0)
            {
                DbService.RelativeResponseFactor.DeleteRelativeResponseFactorsByTableId(
                    relativeResponseTableId);
                currRestCalcTable.ResponseFactors = new List<RelativeResponseFactor>();
            }

            // The table is always saved as inactive after a chromatogram change, whether or not it
            // had factors.
            currRestCalcTable.IsActive = false;

            RelativeResponseTableViewModel newRestCalcTableInfo;

            // Only the changed slot's chromatogram is queried for the new snapshot; the other two
            // are copied from the old snapshot, so the audit shows the full set.
            switch (chromatogramIndex)
            {
                case 1:
                    currRestCalcTable.ChromatogramId1 = chromatogramId;
                    newRestCalcTableInfo = RelativeResponseTableViewModel
                        .Init(
                            currRestCalcTable,
                            DbService.Chromatogram.SelectChromatogram(
                                currRestCalcTable.ChromatogramId1),
                            null,
                            null);
                    newRestCalcTableInfo.Chromatogram2 = oldRestCalcTableInfo.Chromatogram2;
                    newRestCalcTableInfo.Chromatogram3 = oldRestCalcTableInfo.Chromatogram3;
                    break;
                case 2:
                    currRestCalcTable.ChromatogramId2 = chromatogramId;
                    newRestCalcTableInfo = RelativeResponseTableViewModel
                        .Init(
                            currRestCalcTable,
                            null,
                            DbService.Chromatogram.SelectChromatogram(
                                currRestCalcTable.ChromatogramId2),
                            null);
                    newRestCalcTableInfo.Chromatogram1 = oldRestCalcTableInfo.Chromatogram1;
                    newRestCalcTableInfo.Chromatogram3 = oldRestCalcTableInfo.Chromatogram3;
                    break;
                case 3:
                    currRestCalcTable.ChromatogramId3 = chromatogramId;
                    newRestCalcTableInfo = RelativeResponseTableViewModel
                        .Init(
                            currRestCalcTable,
                            null,
                            null,
                            DbService.Chromatogram.SelectChromatogram(
                                currRestCalcTable.ChromatogramId3));
                    newRestCalcTableInfo.Chromatogram1 = oldRestCalcTableInfo.Chromatogram1;
                    newRestCalcTableInfo.Chromatogram2 = oldRestCalcTableInfo.Chromatogram2;
                    break;
                default:
                    newRestCalcTableInfo = RelativeResponseTableViewModel.Init(currRestCalcTable);
                    newRestCalcTableInfo.Chromatogram1 = oldRestCalcTableInfo.Chromatogram1;
                    newRestCalcTableInfo.Chromatogram2 = oldRestCalcTableInfo.Chromatogram2;
                    newRestCalcTableInfo.Chromatogram3 = oldRestCalcTableInfo.Chromatogram3;
                    break;
            }

            foreach (RelativeResponseFactorViewModel respFact
                in oldRestCalcTableInfo.ResponseFactors)
            {
                respFact.SerializationMode = true;
            }
            oldRestCalcTableInfo.SerializationMode = true;

            foreach (RelativeResponseFactorViewModel respFact
                in newRestCalcTableInfo.ResponseFactors)
            {
                respFact.SerializationMode = true;
            }
            newRestCalcTableInfo.SerializationMode = true;

            // The audit record is written before the table update, carrying the old snapshot with
            // its factors and the new one with none.
            DbService.Intervention.InsertIntervention(new Intervention()
            {
                InterventionCode = InterventionCode.EditRelativeResponseTable,
                OldObjectValue = oldRestCalcTableInfo,
                NewObjectValue = newRestCalcTableInfo,
                UserName = string.Format(UserNameString,
                    User.Identity.Name, GetIPAddress(null)
                )
            });

            // The entity written here holds the new chromatogram id, the cleared factor list and
            // IsActive false.
            DbService.RelativeResponseTable.UpdateRelativeResponseTable(
                currRestCalcTable, true);

            SendSilentMessage("send_intervention");

            // Ends on the table's edit page, where factors can be created again for the new
            // chromatogram set.
            return RedirectToAction(
                "RelativeResponseTableEdit",
                new { id = relativeResponseTableId });
        }

        /// <summary>
        /// Shows the form for adding one factor to a table using the given calibration type; the
        /// table is loaded and used without a null check.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "admin")]
        public ActionResult ResponseFactorCreate(
            Guid relativeResponseTableId, CalibrationType calibrationType)
        {
            RelativeResponseTable currRestCalcTable = DbService
                .RelativeResponseTable.SelectRelativeResponseTableById(relativeResponseTableId);
            // ExistingItems lists the component ids that already have a factor in this table.
            return View(new RelativeResponseFactorViewModel(ComponentNames, calibrationType)
            {
                RelativeResponseTableId = relativeResponseTableId,
                ExistingItems = currRestCalcTable.ResponseFactors.Select(x => x.NameId),
            });
        }

        /// <summary>
        /// Creates one factor after several checks and audits it as an EditRelativeResponseTable
        /// intervention; every rejection except the read-only one shows the form again with the
        /// posted values.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "admin")]
        [ValidateAntiForgeryToken]
        public ActionResult ResponseFactorCreate(RelativeResponseFactorViewModel collection)
        {
            // Component names are attached before validation because they are not part of the
            // posted data and the view needs them if it is shown again.
            collection.ComponentNamesInstance = ComponentNames;
            if (ModelState.IsValid)
            {
                RelativeResponseTable currRestCalcTable = DbService
                    .RelativeResponseTable.SelectRelativeResponseTableById(
                        collection.RelativeResponseTableId);
                // A table marked IsUsed is read-only here: no factor is added and the user is sent
                // back to its edit page.
                if (currRestCalcTable.IsUsed)
                {
                    ShowMessageError(Resources.Resources
                        .FlashingSettingsRelativeResponseTableReadonly);
                    return RedirectToAction(
                        "RelativeResponseTableEdit",
                        new { id = collection.RelativeResponseTableId });
                }
                // Each component may have at most one factor per table, so a second factor for the
                // same NameId is rejected.
                if (currRestCalcTable
                    .ResponseFactors.Any(x => x.NameId == collection.NameId))
                {
                    ShowMessageError(Resources.Resources
                        .FlashingSettingsResponseFactorExistingNameId);
                    return View(collection);
                }
                // A factor may not refer to its own component; NameId and ByNameId must differ.
                if (collection.NameId == collection.ByNameId)
                {
                    ShowMessageError(Resources.Resources
                        .FlashingSettingsResponseFactorSameNameIds);
                    return View(collection);
                }

                RelativeResponseFactor newRelFact;

                // New factors start with FactorK 1.0, and Exponent factors also get FactorN 1.0;
                // only the multipliers come from the form.
                if (collection.CalibrationType == CalibrationType.SimpleLinear)
                {
                    newRelFact = new RelativeResponseFactor()
                    {
                        Id = Guid.NewGuid(),
                        RelativeResponseTableId = collection.RelativeResponseTableId,
                        NameId = collection.NameId,
                        ByNameId = collection.ByNameId,
                        Values = new Dictionary<string, double>()
                        {
                            { "FactorK", 1.0 },
                            { "MultiplierK",
                                collection.MultiplierK }
                        }
                    };
                }
                else if (collection.CalibrationType == CalibrationType.Exponent)
                {
                    newRelFact = new RelativeResponseFactor()
                    {
                        Id = Guid.NewGuid(),
                        RelativeResponseTableId = collection.RelativeResponseTableId,
                        NameId = collection.NameId,
                        ByNameId = collection.ByNameId,
                        Values = new Dictionary<string, double>()
                        {
                            { "FactorK", 1.0 },
                            { "MultiplierK",
                                collection.MultiplierK },
                            { "FactorN", 1.0 },
                            { "MultiplierN",
                                collection.MultiplierN }
                        }
                    };
                }
                else
                {
                    // A calibration type other than SimpleLinear or Exponent creates nothing.
                    ShowMessageError(Resources.Resources.FlashingSettingsUnknownCalibrationType);
                    return View(collection);
                }

                // The old snapshot is built after validation but before the insert, so it does not
                // include the new factor.
                RelativeResponseTableViewModel oldRestCalcTableInfo = RelativeResponseTableViewModel
                    .Init(
                        currRestCalcTable,
                        DbService.Chromatogram.SelectChromatogram(
                            currRestCalcTable.ChromatogramId1),
                        DbService.Chromatogram.SelectChromatogram(
                            currRestCalcTable.ChromatogramId2),
                        DbService.Chromatogram.SelectChromatogram(
                            currRestCalcTable.ChromatogramId3));

                DbService.RelativeResponseFactor.CreateRelativeResponseFactor(newRelFact);

                // The new snapshot is reloaded after the insert so it lists the stored factor; its
                // chromatograms are copied from the old snapshot because the table's chromatograms
                // do not change here.
                RelativeResponseTableViewModel newRestCalcTableInfo = RelativeResponseTableViewModel
                    .Init(
                        DbService.RelativeResponseTable.SelectRelativeResponseTableById(
                            collection.RelativeResponseTableId));

                newRestCalcTableInfo.Chromatogram1 = oldRestCalcTableInfo.Chromatogram1;
                newRestCalcTableInfo.Chromatogram2 = oldRestCalcTableInfo.Chromatogram2;
                newRestCalcTableInfo.Chromatogram3 = oldRestCalcTableInfo.Chromatogram3;

                foreach (RelativeResponseFactorViewModel respFact
                    in oldRestCalcTableInfo.ResponseFactors)
                {
                    respFact.SerializationMode = true;
                }
                oldRestCalcTableInfo.SerializationMode = true;

                foreach (RelativeResponseFactorViewModel respFact
                    in newRestCalcTableInfo.ResponseFactors)
                {
                    respFact.SerializationMode = true;
                }
                newRestCalcTableInfo.SerializationMode = true;

                DbService.Intervention.InsertIntervention(new Intervention()
                {
                    InterventionCode = InterventionCode.EditRelativeResponseTable,
                    OldObjectValue = oldRestCalcTableInfo,
                    NewObjectValue = newRestCalcTableInfo,
                    UserName = string.Format(UserNameString,
                        User.Identity.Name, GetIPAddress(null)),
                });

                SendSilentMessage("send_intervention");

                // The redirect uses the table id stored on the new factor, which was copied from
                // the posted model.
                ShowMessageSuccess(Resources.Resources.FlashingSettingsUpdated);
                return RedirectToAction(
                    "RelativeResponseTableEdit",
                    new { id = newRelFact.RelativeResponseTableId });
            }
            // Reached only when model validation fails; no database read or write has happened at
            // this point.
            ShowMessageError(Resources.Resources.FlashingSettingsNotChanged);
            return View(collection);
        }
    }
}
