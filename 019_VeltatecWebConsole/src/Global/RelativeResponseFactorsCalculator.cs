/*
 * Checks whether a set of chromatograms can be used to compute relative response factors between
 * components, and then computes those factors with either a linear or a power-law model. All three
 * public methods look up the calibration mixture through GetMixtureId, which reads IDbService.
 * They use only peaks with an empty ComponentGroupId. Any component that fails the repeatability
 * limit makes the whole result empty. PreCheckChromatograms reports problems as a resource
 * message, or an empty string when the set is acceptable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.WebConsole.Global {
    /// <summary>
    /// Расчет относительных факторов отклика
    /// </summary>
    public class RelativeResponseFactorsCalculator {

        /// <summary>
        /// Database access used for calibration and mixture lookups.
        /// </summary>
        protected readonly IDbService DbService;

        public RelativeResponseFactorsCalculator(IDbService dbService) {
            DbService = dbService;
        }

        /// <summary>
        /// Проверка выбранных хроматограмм на пригодность для расчета относительных факторов отклика
        /// </summary>
        public string PreCheckChromatograms(List<Chromatogram> chromatograms) {
            // The list is rebuilt without nulls, but the chromatogram objects inside it are shared
            // with the caller.
            chromatograms = chromatograms.Where(x => x != null).ToList();

            // This filter overwrites each chromatogram's Peaks, so the caller sees the filtered
            // peaks after the check.
            foreach (var chromatogram in chromatograms)
                chromatogram.Peaks = chromatogram.Peaks.Where(x => x.ComponentGroupId == Guid.Empty).ToList();

            if (chromatograms.Any(x => x.AssayType == AssayType.РАВНОВЕСИЕ_ПАР || !x.IsGasChecking))
                return Resources.Resources.RelRespFactCalcDefectChromaError;

            // The query is deferred, so each Any, Count and First below evaluates GetMixtureId,
            // and its database lookups, again.
            var mixturesIds = chromatograms.Select(GetMixtureId).Distinct();
            if (mixturesIds == null || mixturesIds.Any(x => x == Guid.Empty))
                return Resources.Resources.RelRespFactCalcNoMixtureError;
            // A single chromatogram passes once its mixture is known, because the
            // cross-chromatogram comparisons below need at least two.
            if (chromatograms.Count < 2)
                return "";
            if (mixturesIds.Count() != 1)
                return Resources.Resources.RelRespFactCalcDiffMixtureError;

            // Every chromatogram must have the same peak count.
            var lengthPeaks = chromatograms.Select(x => x.Peaks.Count).Distinct();
            if (lengthPeaks.Count() != 1)
                return Resources.Resources.RelRespFactCalcDiffLengthError;

            // Checks that all chromatograms share one name set. For example, three chromatograms
            // of four peaks each pass only if four distinct NameIds exist across them.
            var allPeaks = chromatograms.SelectMany(x => x.Peaks).Select(x => x.NameId).Distinct();
            if (allPeaks.Count() != lengthPeaks.First())
                return Resources.Resources.RelRespFactCalcDiffPeaksError;

            var calibrationMixture = DbService.Mixture.SelectMixtureById(mixturesIds.First());
            if (calibrationMixture == null)
                return Resources.Resources.RelRespFactCalcNotFoundMixtureError;
            // Every peak name must have a concentration entry in the mixture.
            if (allPeaks.Any(x => calibrationMixture.Concentrations.Find(y => y.NameId == x) == null))
                return Resources.Resources.RelRespFactCalcIncompleteMixtureError;

            return "";
        }

        /// <summary>
        /// Returns the First value of the first MixtureChromatograms entry of the chromatogram's
        /// calibration, or Guid.Empty if any step is missing.
        /// </summary>
        private Guid GetMixtureId(Chromatogram chromatogram) {
            Guid? mixture;
            // With no CalibrationId set, it looks for the calibration that used this chromatogram.
            if (chromatogram.CalibrationId != Guid.Empty)
                mixture = DbService.Calibration.SelectCalibrationById(chromatogram.CalibrationId)?.MixtureChromatograms?.FirstOrDefault()?.First;
            else
                mixture = DbService.Calibration.SelectCalibrationByUsedChromatogramId(chromatogram.Id)?.MixtureChromatograms?.FirstOrDefault()?.First;
            return mixture.HasValue ? mixture.Value : Guid.Empty;
        }

        /// <summary>
        /// Линейный расчет относительных факторов отклика
        /// </summary>
        public List<Triple<string, string, double>> CalculateRelativeResponseFactorsLinear(List<Chromatogram> chromatograms) {
            // Fewer than three chromatograms give an empty list, and extra ones are ignored.
            if (chromatograms.Count < 3)
                return new List<Triple<string, string, double>>();

            chromatograms = chromatograms.Take(3).ToList();
            var peaks = chromatograms.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
            var allPeaksNames = peaks.Select(x => x.NameId).Distinct().ToList();
            // The mixture is taken from the first chromatogram only.
            var mixture = DbService.Mixture.SelectMixtureById(GetMixtureId(chromatograms[0]));

            var coeffs = new List<Tuple<string, double>>();
            foreach (var nameId in allPeaksNames) {
                var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                var concentration = mixture.Concentrations.Find(x => x.NameId == nameId);
                // res1 is the component's coefficient, and res2 is tested against the precision
                // limit below.
                Veltatec.Calc.Calibrator.CalcCalibCoeff(areas, concentration.Concentration, out double res1, out double res2);

                var u0 = Evaluation.Evaluation.GetU0X(nameId, concentration.Concentration);
                // The relative uncertainty comes from the mixture entry as a percentage of
                // concentration when it is non-zero. Otherwise it comes from GetU0X with the flag
                // set.
                var u = concentration.Uncertainty == 0
                    ? Evaluation.Evaluation.GetU0X(nameId, concentration.Concentration, true)
                    : concentration.Uncertainty / concentration.Concentration * 100;
                // With u0 = 5 and u = 2: 25 − 8 = 17, √17 ≈ 4.12, so the limit is ≈ 3.30. A
                // non-positive value sets the limit to −1, which only a res2 of −1 or less can
                // meet.
                var valMax = u0 * u0 - 2 * u * u;
                var precision = valMax > 0 ? 0.8 * Math.Sqrt(valMax) : -1;

                // One failing component discards every result.
                if (res2 <= precision)
                    coeffs.Add(new Tuple<string, double>(nameId, res1));
                else
                    return new List<Triple<string, string, double>>();
            }

            // Pairs each coefficient with a later one whose coefficient is positive, giving a/b.
            // For components A, B and C this yields (A,B), (A,C) and (B,C).
            var indexedCoeff = coeffs.Select((item, index) => new { item, index });
            var crf = from a in indexedCoeff
                      from b in indexedCoeff
                      where (a.index < b.index) && (b.item.Item2 > 0)
                      select new Triple<string, string, double>(a.item.Item1, b.item.Item1, a.item.Item2 / b.item.Item2);

            return crf.ToList();
        }

        /// <summary>
        /// НЕлинейный расчет относительных факторов отклика
        /// </summary>
        public List<Quadruple<string, string, double, double>> CalculateRelativeResponseFactorsNonLinear(List<Chromatogram> chromatograms) {
            // Exactly six chromatograms are needed: the first three and the last three form two
            // levels, each with its own mixture.
            if (chromatograms.Count != 6)
                return new List<Quadruple<string, string, double, double>>();

            var chromatograms1 = chromatograms.Take(3).ToList();
            var chromatograms2 = chromatograms.Skip(3).Take(3).ToList();
            var peaks1 = chromatograms1.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
            var peaks2 = chromatograms2.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
            // Names come from the first level, and each must also appear in the second.
            var allPeaksNames = peaks1.Select(x => x.NameId).Distinct().ToList();
            var allPeaksNames2 = peaks2.Select(x => x.NameId).Distinct().ToList();
            var mixture1 = DbService.Mixture.SelectMixtureById(GetMixtureId(chromatograms1[0]));
            var mixture2 = DbService.Mixture.SelectMixtureById(GetMixtureId(chromatograms2[0]));

            var coeffs = new List<Triple<string, double, double>>();
            foreach (var nameId in allPeaksNames) {
                var areas1 = peaks1.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                if (!allPeaksNames2.Contains(nameId))
                    return new List<Quadruple<string, string, double, double>>();
                var areas2 = peaks2.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                var concentration1 = mixture1.Concentrations.Find(x => x.NameId == nameId);
                var concentration2 = mixture2.Concentrations.Find(x => x.NameId == nameId);

                var avgArea1 = areas1.Average();
                var avgArea2 = areas2.Average();
                // The spread is the range as a percentage of the mean. For areas 98, 100 and 102
                // it is 4 / 100 × 100 = 4.
                var valueArea1 = (areas1.Max() - areas1.Min()) / avgArea1 * 100;
                var valueArea2 = (areas2.Max() - areas2.Min()) / avgArea2 * 100;

                var u0 = Evaluation.Evaluation.GetU0X(nameId, concentration1.Concentration);
                var u = concentration1.Uncertainty == 0
                    ? Evaluation.Evaluation.GetU0X(nameId, concentration1.Concentration, true)
                    : concentration1.Uncertainty / concentration1.Concentration * 100;
                // Same limit as the linear case, but with factor 1.7, and 0.8 for level one versus
                // 0.65 for level two.
                var valMax = u0 * u0 - 1.7 * u * u;
                var precision1 = valMax > 0 ? 0.8 * Math.Sqrt(valMax) : -1;
                u0 = Evaluation.Evaluation.GetU0X(nameId, concentration2.Concentration);
                u = concentration2.Uncertainty == 0
                    ? Evaluation.Evaluation.GetU0X(nameId, concentration2.Concentration, true)
                    : concentration2.Uncertainty / concentration2.Concentration * 100;
                valMax = u0 * u0 - 1.7 * u * u;
                var precision2 = valMax > 0 ? 0.65 * Math.Sqrt(valMax) : -1;

                // Fits area = k·c^exponent through the two level means. With A1 = 400, A2 = 100,
                // c1 = 2 and c2 = 1, the exponent is log 4 / log 2 = 2 and k is 100 / 1^2 = 100.
                var exponent = Math.Log10(avgArea1 / avgArea2) / Math.Log10(concentration1.Concentration / concentration2.Concentration);
                var valueRelResp = avgArea2 / Math.Pow(concentration2.Concentration, exponent);

                // Both levels must meet their limits, or the whole result is empty.
                if (valueArea1 <= precision1 && valueArea2 <= precision2)
                    coeffs.Add(new Triple<string, double, double>(nameId, valueRelResp, exponent));
                else
                    return new List<Quadruple<string, string, double, double>>();
            }

            // Each pair gives the ratio of k values and the ratio of exponents. The later
            // component's k and exponent must both be positive.
            var indexedCoeff = coeffs.Select((item, index) => new { item, index });
            var crf = from a in indexedCoeff
                      from b in indexedCoeff
                      where (a.index < b.index) && (b.item.Second > 0) && (b.item.Third > 0)
                      select new Quadruple<string, string, double, double>(a.item.First, b.item.First, a.item.Second / b.item.Second, a.item.Third / b.item.Third);

            return crf.ToList();
        }

    }
}
