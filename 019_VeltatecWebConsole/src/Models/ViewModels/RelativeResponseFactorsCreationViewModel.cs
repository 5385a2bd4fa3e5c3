/*
 * Offers, for each component, a choice of computed relative response factors against the other
 * components. The full constructor stores the chromatograms, the current factors and the
 * calculator. Init must then be called once with component names. It prechecks the chromatograms,
 * computes coefficient tuples for the calibration type, and for every component id found in either
 * side of a tuple fills four dictionaries keyed by that id: a select list, an empty selection, and
 * the K and N multipliers. It returns an empty string on success, otherwise an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Resources;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class RelativeResponseFactorsCreationViewModel
    {
        /// <summary>
        /// Set only by the full constructor; Init uses both, so it needs that constructor.
        /// </summary>
        private readonly List<Chromatogram> Chromatograms;
        private readonly RelativeResponseFactorsCalculator RelRespFactorsCalc;
        public CalibrationType CalibrationType { get; set; }
        public Guid RelativeResponseTableId { get; set; }
        /// <summary>
        /// May be null; every lookup goes through ?., falling back to "not selected" or a
        /// multiplier of 1.0.
        /// </summary>
        public List<RelativeResponseFactor> CurrentFactors { get; }
        /// <summary>
        /// Per component id, holds the display name paired with its option list.
        /// </summary>
        public Dictionary<string, Tuple<string, SelectList>> SelectLists { get; set; }
        public Dictionary<string, string> SelectedFactors { get; set; }
        public Dictionary<string, double> MultipliersK { get; set; }
        public Dictionary<string, double> MultipliersN { get; set; }

        public RelativeResponseFactorsCreationViewModel()
        {
            SelectLists = new Dictionary<string, Tuple<string, SelectList>>();
            SelectedFactors = new Dictionary<string, string>();
            MultipliersK = new Dictionary<string, double>();
            MultipliersN = new Dictionary<string, double>();
        }

        public RelativeResponseFactorsCreationViewModel(Guid relativeResponseTableId, List<Chromatogram> chromatograms, List<RelativeResponseFactor> currentFactors, RelativeResponseFactorsCalculator relRespFactorsCalc, CalibrationType calibrationType)
        {
            RelativeResponseTableId = relativeResponseTableId;
            Chromatograms = chromatograms;
            CurrentFactors = currentFactors;
            RelRespFactorsCalc = relRespFactorsCalc;
            SelectLists = new Dictionary<string, Tuple<string, SelectList>>();
            SelectedFactors = new Dictionary<string, string>();
            MultipliersK = new Dictionary<string, double>();
            MultipliersN = new Dictionary<string, double>();
            CalibrationType = calibrationType;
        }

        public string Init(ComponentNames componentNames)
        {
            // A non-empty precheck message is returned at once, leaving all dictionaries empty.
            var preCheckChromatograms = RelRespFactorsCalc.PreCheckChromatograms(Chromatograms);
            if (!string.IsNullOrEmpty(preCheckChromatograms))
            {
                return preCheckChromatograms;
            }

            if (CalibrationType == CalibrationType.Linear)
            {
                var coeffs = RelRespFactorsCalc.CalculateRelativeResponseFactorsLinear(Chromatograms);
                if (coeffs.Count == 0)
                {
                    return Resources.Resources.RelRespFactCalcBadChromaError;
                }

                // Each tuple pairs First with Second at ratio Third. Ids are gathered from both
                // sides, so a component that appears only as Second still gets a list.
                var nameIds = coeffs.Select(x => x.First).Concat(coeffs.Select(x => x.Second)).Distinct().ToList();
                foreach (var nameid in nameIds)
                {
                    // Options where this component is First offer Second at the ratio as computed.
                    // Only positive ratios are used, so the inverse below never divides by zero.
                    // For tuple (A,B,2): A's list gets value "B|2" and B's list gets "A|0.5".
                    // Numbers are formatted with the current culture.
                    var items = coeffs.Where(x => x.First == nameid && x.Third > 0.0).Select(y => new SelectListItem
                    {
                        Text = componentNames.GetName(y.Second) + " – " + y.Third.ToString(),
                        Value = y.Second + "|" + y.Third.ToString(),
                        Selected = CurrentFactors?.Any(z => z.NameId == nameid && z.ByNameId == y.Second) ?? false
                    }).ToList();
   
                    // Options where this component is Second offer First at the inverted ratio, so
                    // each pair can be chosen from both sides.
                    items.AddRange(
                        coeffs.Where(x => x.Second == nameid && x.Third > 0.0).Select(y => new SelectListItem
                        {
                            Text = componentNames.GetName(y.First) + " – " + (1.0 / y.Third).ToString(),
                            Value = y.First + "|" + (1.0 / y.Third).ToString(),
                            Selected = CurrentFactors?.Any(z => z.NameId == nameid && z.ByNameId == y.First) ?? false
                        }));

                    // A blank entry with an empty value comes first as the "no choice" option.
                    items.Insert(0, new SelectListItem { Text = " ", Value = "" });

                    // The preselected value is the first item marked Selected, or null (the blank
                    // entry) when none is marked. Add throws on an existing key, so calling Init a
                    // second time on the same instance fails.
                    SelectLists.Add(nameid, new Tuple<string, SelectList>(componentNames.GetName(nameid), new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value)));

                    // Only the first current factor for this component supplies the stored
                    // multipliers.
                    var factor = CurrentFactors?.FirstOrDefault(x => x.NameId == nameid);

                    // Starts empty for every id, whatever the list preselects.
                    SelectedFactors.Add(nameid, "");
                    MultipliersK.Add(nameid, factor == null ? 1.0 : factor.Values["MultiplierK"]);
                    // Linear calibration has no N term, so its multiplier is fixed at 1.0.
                    MultipliersN.Add(nameid, 1.0);
                }

                return "";
            }

            if (CalibrationType == CalibrationType.NonLinear)
            {
                var coeffs = RelRespFactorsCalc.CalculateRelativeResponseFactorsNonLinear(Chromatograms);
                if (coeffs.Count == 0)
                {
                    return Resources.Resources.RelRespFactCalcBadChromaError;
                }

                var nameIds = coeffs.Select(x => x.First).Concat(coeffs.Select(x => x.Second)).Distinct().ToList();
                foreach (var nameid in nameIds)
                {
                    // Nonlinear options need both K and N to be positive, and the reverse side
                    // inverts both. For tuple (A,B,2,4): A's list gets "B|2|4" and B's list gets
                    // "A|0.5|0.25".
                    var items = coeffs.Where(x => x.First == nameid && x.Third > 0.0 && x.Fourth > 0.0).Select(y => new SelectListItem
                    {
                        Text = componentNames.GetName(y.Second) + " – K: " + y.Third.ToString() + ", N: " + y.Fourth.ToString(),
                        Value = y.Second + "|" + y.Third.ToString() + "|" + y.Fourth.ToString(),
                        Selected = CurrentFactors?.Any(z => z.NameId == nameid && z.ByNameId == y.Second) ?? false
                    }).ToList();

                    items.AddRange(
                        coeffs.Where(x => x.Second == nameid && x.Third > 0.0 && x.Fourth > 0.0).Select(y => new SelectListItem
                        {
                            Text = componentNames.GetName(y.First) + " – K: " + (1.0 / y.Third).ToString() + ", N: " + (1.0 / y.Fourth).ToString(),
                            Value = y.First + "|" + (1.0 / y.Third).ToString() + "|" + (1.0 / y.Fourth).ToString(),
                            Selected = CurrentFactors?.Any(z => z.NameId == nameid && z.ByNameId == y.First) ?? false
                        }));

                    items.Insert(0, new SelectListItem { Text = " ", Value = "" });

                    SelectLists.Add(nameid, new Tuple<string, SelectList>(componentNames.GetName(nameid), new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value)));

                    var factor = CurrentFactors?.FirstOrDefault(x => x.NameId == nameid);

                    SelectedFactors.Add(nameid, "");
                    MultipliersK.Add(nameid, factor == null ? 1.0 : factor.Values["MultiplierK"]);
                    // Unlike the linear case, the N multiplier comes from the stored factor when
                    // one exists.
                    MultipliersN.Add(nameid, factor == null ? 1.0 : factor.Values["MultiplierN"]);
                }

                return "";
            }

            // Any calibration type other than linear or nonlinear produces this error, with the
            // dictionaries left empty.
            return Resources.Resources.RelRespFactCalcUnknownCalibrationType;
        }
    }
}
