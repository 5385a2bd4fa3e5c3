/*
 * Unit tests of the evaluation layer: gas property calculations whose results are written into a
 * chromatogram's Properties, checks of a chromatogram against a calibration mixture, calibration
 * curve fitting in CCalcLib, and unit conversions in ComponentTransformators. Chr builds a
 * chromatogram of peaks in percent mole with a given concentration and uncertainty. Mix builds a
 * mixture that names components, and P reads one computed property's value or uncertainty by
 * NameId. Each test feeds hand-built input and compares the result with precomputed numbers to the
 * stated decimal places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.Evaluation.CalcLib31371720;
using Xunit;
using Calc = Veltatec.Calc;
using Ev = Veltatec.Evaluation.Evaluation;

namespace Veltatec.Tests
{
    // Expected values worked out by hand (python) from the formulas and the tables named.
    public class EvaluationTests
    {
        /// <summary>
        /// Each peak gets only an id, a concentration and the PercentMole unit, with the other
        /// AddPeak arguments zero. UConcentration and BaseUConcentration are both set to u.
        /// </summary>
        private static Chromatogram Chr(params (string id, double c, double u)[] peaks)
        {
            var chr = new Chromatogram();
            foreach (var p in peaks)
            {
                chr.AddPeak(p.id, 0, 0, 0, p.c, 0, 0, 0, Unit.PercentMole);
                chr.Peaks.Last().UConcentration = chr.Peaks.Last().BaseUConcentration = p.u;
            }
            return chr;
        }

        /// <summary>
        /// Only the component names matter to most checks; every concentration is 1 unless a test
        /// changes it.
        /// </summary>
        private static Mixture Mix(params string[] ids) =>
            new Mixture { Concentrations = ids.Select(x => new MixtureConcentration { NameId = x, Concentration = 1 }).ToList() };

        /// <summary>
        /// Single throws when the property is missing or appears more than once, so each lookup
        /// also checks that the name occurs exactly once.
        /// </summary>
        private static double P(Chromatogram chr, string name, bool u = false) =>
            u ? chr.Properties.Single(x => x.NameId == name).UValue : chr.Properties.Single(x => x.NameId == name).Value;

        [Fact]
        public void Gost313692008PropertiesAndMethaneByDifference()
        {
            // 94 % methane, 3.5 % ethane, 2.5 % nitrogen at 20/20 C; GostTable rows 1, 2, 52.
            var calc = new Calc.Gost31369();
            // Methane is entered as 90. By difference it becomes 100 - 3.5 - 2.5 = 94, which the
            // first assertion reads back from the peak.
            var chr = Chr(("methane", 90, 0), ("ethane", 3.5, 0), ("nitrogen", 2.5, 0));
            foreach (var p in chr.Peaks) calc.AddComponent(Ev.GetIndexByNameId(p.NameId), p.Concentration);
            // chr is passed by ref; the call writes the new methane value and the Gost313692008
            // properties into it.
            Ev.MakeProperties313692008(calc, true, Calc.BurnoutTemperature.T20, Calc.MeasureTemperature.T20, ref chr);

            Assert.Equal(94, chr.Peaks[0].Concentration, 9);
            Assert.Equal(0.99801569842975, P(chr, "Gost313692008Zmix"), 12);
            Assert.Equal(16.8332075, P(chr, "Gost313692008M"), 9);
            Assert.Equal(0.5821450906226521, P(chr, "Gost313692008D"), 12);
            Assert.Equal(213115.97162510752, P(chr, "Gost313692008HmolVCal"), 6);
            Assert.Equal(48.71192311113792, P(chr, "Gost313692008WobbeV"), 9);
            Assert.Equal(1, P(chr, "Gost313692008IsMethaneByDifference"));
            Assert.Equal(20, P(chr, "Gost313692008MeasureTemperature"));
            // U(methane by difference) is that of the other 6 %: 2 %; ethane 3.5 %: 2 % of it.
            Assert.Equal(0.12, Ev.GetPeakUncertainty("methane", 94, true), 12);
            Assert.Equal(0.07, Ev.GetPeakUncertainty("ethane", 3.5, true), 12);
            Assert.Equal(2, Ev.GetU0X("ethane", 3.5), 12);
        }

        [Fact]
        public void Gost3137172020MethaneThenGost313692021AndGost347042020()
        {
            // As 016 does with methane by difference: methane = 100 - 3 - 2, U = sqrt(0.06^2 + 0.04^2).
            var chr = Chr(("ethane", 3, 0.06), ("nitrogen", 2, 0.04));
            Ev.CalcMethane3137172020(ref chr);
            // Single also confirms that the call added exactly one methane peak.
            var methane = chr.Peaks.Single(x => x.NameId == "methane");
            Assert.Equal(95, methane.Concentration, 9);
            Assert.Equal(0.07211102550927978, methane.UConcentration, 12);

            // The call must return 0 before its properties are read.
            Assert.Equal(0, Ev.MakeProperties313692021(true, BurnoutTemperature.T20, MeasureTemperature.T20, ref chr, chr.Peaks));
            // z = 1 - (sum x*s)^2, M = sum x*M, U(M) = 2*sqrt(sum ((M_i - M_CH4) * U_i / 200)^2).
            Assert.Equal(0.998024375296, P(chr, "Gost313692021Z"), 12);
            Assert.Equal(16.70322, P(chr, "Gost313692021Mm"), 9);
            Assert.Equal(0.009682937657550007, P(chr, "Gost313692021Mm", true), 8);
            Assert.Equal(893.3778 * 238.84589662749596, P(chr, "Gost313692021HmolGCal"), 6);
            Assert.Equal(48.96166406471509, P(chr, "Gost313692021WobbeG"), 9);
            Assert.Equal(1, P(chr, "Gost313692021IsMethaneByDifference"));

            // Runs on the same chromatogram, after the methane peak has been added.
            Ev.MakeProperties347042020(ref chr, chr.Peaks);
            Assert.Equal(132.32932, P(chr, "Gost347042020CM"), 9);
            Assert.Equal(87.7958674, P(chr, "Gost347042020M"), 9);
        }

        [Fact]
        public void Gost533672009SulphurOfEachCompoundAndTotals()
        {
            var chr = Chr(("hydrogen_sulphide", 3.407, 0), ("methyl_mercaptan", 2, 0), ("ethyl_mercaptan", 1, 0), ("dimethyl_sulfide", 0.5, 0));
            // Thiophene has no peak, so its property is present with the value 0. GenericSulphur
            // sums the shares of all four compounds, while TotalMercaptanSulphur takes only the
            // methyl and ethyl mercaptans.
            Ev.MakeProperties533672009(ref chr);
            // c * 32.07 / M
            Assert.Equal(3.2060589788732394, P(chr, "Gost533672009HydrogenSulphideSulphur"), 12);
            Assert.Equal(0, P(chr, "Gost533672009ThiopheneSulphur"));
            Assert.Equal(1.3331947620037414 + 0.5161757605021728, P(chr, "Gost533672009TotalMercaptanSulphur"), 12);
            Assert.Equal(3.2060589788732394 + 1.3331947620037414 + 0.5161757605021728 + 0.2580878802510864,
                P(chr, "Gost533672009GenericSulphur"), 12);
        }

        [Fact]
        public void Gost352282024MassSharesOfSulphurCompoundsInHydrocarbons()
        {
            // Propane 60 and n-butane 40 % outside the chromatogram, scaled to what the peaks leave.
            var ext = new List<ExternalComponent> { new ExternalComponent { NameId = "propane", Concentration = 60 },
                new ExternalComponent { NameId = "n_butane", Concentration = 40 } };
            var chr = Chr(("hydrogen_sulphide", 0.002, 0), ("methyl_mercaptan", 0.003, 0), ("dimethyldisulfide", 0.001, 0));
            // Returns an empty string on success.
            Assert.Equal("", Ev.MakeProperties352282024(ext, ref chr));
            Assert.Equal(0.001371222075426765, P(chr, "Gost352282024HydrogenSulphideMassPercent"), 15);
            // For hydrogen sulphide, and below for mercaptan sulphur, the uncertainty is exactly
            // one tenth of the value.
            Assert.Equal(0.00013712220754267648, P(chr, "Gost352282024HydrogenSulphideMassPercent", true), 15);
            // mg/kg is the mass percent times 10^4: 0.0013712 % gives 13.712.
            Assert.Equal(13.71222075426765, P(chr, "Gost352282024HydrogenSulphideMassMgKg"), 10);
            Assert.Equal(0.0018950868472007228, P(chr, "Gost352282024DimethylDisulfideMassPercent"), 15);
            // Sulphur: mass share * 32.065 * (S atoms) / M; only the mercaptan counts as mercaptan sulphur.
            Assert.Equal(0.004515517179282783, P(chr, "Gost352282024GenericSulphur"), 15);
            Assert.Equal(0.00026597077549248623, P(chr, "Gost352282024GenericSulphur", true), 15);
            Assert.Equal(0.0019352216482640503, P(chr, "Gost352282024TotalMercaptanSulphur"), 15);
            Assert.Equal(0.00019352216482640506, P(chr, "Gost352282024TotalMercaptanSulphur", true), 15);

            var unknown = Chr(("argon", 0.001, 0));
            // When a component has no known molar mass, the call returns a message naming it and
            // adds no properties.
            Assert.Equal("Не найдена молярная масса для компонента argon", Ev.MakeProperties352282024(ext, ref unknown));
            Assert.Empty(unknown.Properties);
        }

        [Fact]
        public void ChecksRejectChromatogram()
        {
            // Raw sum 98.9 is normalised to 100; the base values keep the raw sum, within 100 +- 2.
            var chr = Chr(("methane", 94, 0), ("ethane", 2.94, 0), ("nitrogen", 1.96, 0));
            // Each peak is scaled by 100 / 98.9, so methane's 94 becomes about 95.05 and the peaks
            // sum to 100.
            Ev.NormalizeChromatogram(ref chr, 100);
            Assert.Equal(94 * 100 / 98.9, chr.Peaks[0].Concentration, 12);
            Assert.Equal(100, chr.Peaks.Sum(x => x.Concentration), 12);
            // The check passes when the mixture names match the peaks, and fails for a mixture
            // with different names or a null mixture.
            Assert.True(Ev.CheckChromatogram(chr, Mix("methane", "ethane", "nitrogen")));
            Assert.False(Ev.CheckChromatogram(chr, Mix("methane", "ethane", "propane")));
            Assert.False(Ev.CheckChromatogram(chr, null));
            // The raw sum 94 + 2.9 = 96.9 lies outside 100 ± 2, so the check fails even though the
            // names match.
            var low = Chr(("methane", 94, 0), ("ethane", 2.9, 0));
            Assert.False(Ev.CheckChromatogram(low, Mix("methane", "ethane")));

            // GOST 31371.7-2020: the mixture must lie in the table row of the measured value.
            var table = new[] { new GostTabl_t { idx = "ethane", fl = 1, fr = 10 }, new GostTabl_t { idx = "ethane", fl = 0.001, fr = 1 },
                new GostTabl_t { idx = "nitrogen", fl = 0.005, fr = 15 } };
            var mixture = Mix("ethane");
            mixture.Concentrations[0].Concentration = 0.5;
            // Ethane's normalised value of about 2.97 lies in the 1..10 row, but the mixture's 0.5
            // does not, so ethane is reported as [0.5, 1, 10]. Nitrogen, absent from the mixture,
            // is listed with 0 as its first value, and methane, absent from the table, is not
            // listed.
            var bad = Ev.CheckChromatogram3137172020(chr, mixture, table, new GostTabl_t[0]);
            Assert.Equal(new[] { "ethane", "nitrogen" }, bad.Keys.OrderBy(x => x));
            Assert.Equal(new[] { 0.5, 1, 10 }, bad["ethane"]);
            Assert.Equal(0, bad["nitrogen"][0]);
            // A null mixture gives null instead of a dictionary.
            Assert.Null(Ev.CheckChromatogram3137172020(chr, null, table, table));
        }

        [Theory]
        [InlineData(0)] [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)]
        [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)] [InlineData(10)] [InlineData(11)]
        [InlineData(12)] [InlineData(13)] [InlineData(14)] [InlineData(15)] [InlineData(16)] [InlineData(17)]
        public void CalibrationCurveFitsEachAxisDegreeAndZeroChoice(int formula)
        {
            // Points from Y = c0 + c1 X + ... (degree formula % 6 / 2 + 1, c0 = 0 for even formulas), X = x, 1/x or
            // lg x, Y = y or lg y (formula / 6); the fit must give back the c.
            var degree = formula % 6 / 2 + 1;
            // Example: formula 9 gives degree 3 % 6 / 2 + 1 = 2, so the curve is quadratic. 9 is
            // odd, so c0 is 0.5, and 9 / 6 = 1, so X = 1/x.
            var c = new[] { formula % 2 == 0 ? 0 : 0.5, 2, degree > 1 ? 0.3 : 0, degree > 2 ? 0.05 : 0 };
            var x = new[] { 1.0, 2, 3, 4, 5, 6 };
            Func<double, double> X = v => formula / 6 == 1 ? 1 / v : formula / 6 == 2 ? Math.Log10(v) : v;
            var y = x.Select(v => c[0] + c[1] * X(v) + c[2] * Math.Pow(X(v), 2) + c[3] * Math.Pow(X(v), 3))
                .Select(v => formula / 6 == 2 ? Math.Pow(10, v) : v).ToArray();
            var lib = new CCalcLib();
            var k = new double[4];
            // k is filled in place. Each coefficient must match to 7 places, and CAbsolutLowSquare
            // evaluated at x = 5 must give y[4] back.
            lib.KAbsolutLowSquare(formula, x.Length, x, y, ref k);
            for (var i = 0; i < 4; i++) Assert.Equal(c[i], k[i], 7);
            Assert.Equal(y[4], lib.CAbsolutLowSquare(formula, 5, k), 6);
        }

        [Fact]
        public void CalibrationCurveDegreeDropsWithFewPoints()
        {
            var lib = new CCalcLib();
            var k = new double[4];
            // Cubic with a constant on 3 points: the quadratic through them, y = 1 + x^2.
            lib.KAbsolutLowSquare(5, 3, new[] { 1.0, 2, 3 }, new[] { 2.0, 5, 10 }, ref k);
            // Rounding to 9 places lets the fitted coefficients be compared as exact numbers.
            Assert.Equal(new[] { 1.0, 0, 1, 0 }, k.Select(v => Math.Round(v, 9)));
            // Cubic through zero on 2 points: k1 = sum xy / sum x^2 = 12 / 5.
            lib.KAbsolutLowSquare(4, 2, new[] { 1.0, 2 }, new[] { 2.0, 5 }, ref k);
            Assert.Equal(new[] { 0, 2.4, 0, 0 }, k.Select(v => Math.Round(v, 9)));
            // Classic: mean y / x over x != 0: (10/2 + 12/4) / 2.
            lib.KAbsolutClassic(3, new[] { 2.0, 4, 0 }, new[] { 10.0, 12, 5 }, out var k1);
            Assert.Equal(4, k1, 12);
        }

        [Fact]
        public void ComponentTransformatorsConvertUnits()
        {
            // 5 g/m3 at 800 kg/m3 is 5 / 8000 % mass; 2 g/m3 is 2.5 ppm.
            var chr = Chr(("benzene", 5, 0), ("toluene", 2, 0));
            chr.Peaks.ForEach(p => p.RawUnit = Unit.kg_m3);
            var density = new Dictionary<string, double> { { "Density", 800 } };
            // Each conversion changes only the peaks named in the list passed to it, reading
            // Density from the dictionary.
            Assert.Equal(0, ComponentTransformators.MassConcentrationToMassPercentage(ref chr, density, new List<string> { "benzene" }));
            Assert.Equal(0, ComponentTransformators.MassConcentrationToMassPPM(ref chr, density, new List<string> { "toluene" }));
            Assert.Equal(0.000625, chr.Peaks[0].Concentration, 15);
            Assert.Equal(Unit.PercentMass, chr.Peaks[0].Unit);
            Assert.Equal(2.5, chr.Peaks[1].Concentration, 12);
            // Without a Density entry the conversion returns -1.
            Assert.Equal(-1, ComponentTransformators.MassConcentrationToMassPPM(ref chr, new Dictionary<string, double>(), new List<string>()));
            // The conversions leave AssayType as Chromatography.
            Assert.Equal(AssayType.Chromatography, chr.AssayType);

            var ids = new List<string> { "methane" };
            // Mole to mass: 90 * 16.043 / (90 * 16.043 + 10 * 30.07); to volume at 20 C (ZTableDG1): 90 * 0.99814 / (...)
            chr = Chr(("methane", 90, 0), ("ethane", 10, 0));
            Assert.Equal(0, ComponentTransformators.MolarFractionToMassFraction(ref chr, ids));
            Assert.Equal(82.76366095943413, chr.Peaks[0].Concentration, 10);
            Assert.Equal(0, ComponentTransformators.MolarFractionToVolFraction(ref chr, ids, MeasureTemperature.T20));
            Assert.Equal(90.05566788936194, chr.Peaks[0].Concentration, 10);
            Assert.Equal(Unit.PercentVolume, chr.Peaks[0].Unit);
            // Percent to ppm of the same kind and back.
            Assert.Equal(0, ComponentTransformators.FractionToPPM(ref chr, ids));
            // 90 % becomes 90 × 10^4 = 900000 ppm, and the unit changes to PpmMole.
            Assert.Equal(900000, chr.Peaks[0].Concentration, 9);
            Assert.Equal(Unit.PpmMole, chr.Peaks[0].Unit);
            ComponentTransformators.IdentityTransformation(ref chr);
            Assert.Equal(0, ComponentTransformators.PPMToFraction(ref chr, ids));
            Assert.Equal(90, chr.Peaks[0].Concentration, 9);
            Assert.Equal(Unit.PercentMole, chr.Peaks[0].Unit);

            // Liquid at 12 C, column 12 of GOST 28656 table A.1: M * x / density, normalised.
            chr = Chr(("propane", 70, 0), ("n_butane", 30, 0));
            var t = new Dictionary<string, double> { { "Temperature", 12 } };
            // The conversion reads Temperature from the dictionary to pick the density column.
            Assert.Equal(0, ComponentTransformators.MolarFractionToVolFractionLiquid(ref chr, t, new List<string> { "propane" }));
            Assert.Equal(66.94880561531922, chr.Peaks[0].Concentration, 10);
            // At -25 C, column 5: methane 319.0 kg/m3, propane 561.6 kg/m3.
            chr = Chr(("methane", 10, 0), ("propane", 90, 0));
            t["Temperature"] = -25;
            Assert.Equal(0, ComponentTransformators.MolarFractionToVolFractionLiquid(ref chr, t, ids));
            Assert.Equal(100 / (1 + 44.097 * 90 / 561.6 / (16.043 * 10 / 319.0)), chr.Peaks[0].Concentration, 6);
            // Water at 15.55 C (ZTableDG1 column 2): Z 0.946 beside methane's 0.99804.
            chr = Chr(("methane", 90, 0), ("water", 10, 0));
            Assert.Equal(0, ComponentTransformators.MolarFractionToVolFraction(ref chr, new List<string> { "water" }, MeasureTemperature.T15_55));
            Assert.Equal(100 * 10 * 0.946 / (90 * 0.99804 + 10 * 0.946), chr.Peaks[1].Concentration, 10);

            chr = Chr(("xenon", 100, 0));
            // An unknown component returns -3. A peak whose RawUnit is already a mass unit returns
            // -2 from the ppm conversion.
            Assert.Equal(-3, ComponentTransformators.MolarFractionToMassFraction(ref chr, new List<string> { "xenon" }));
            chr.Peaks[0].RawUnit = Unit.PercentMass;
            Assert.Equal(-2, ComponentTransformators.MolarFractionToMassPPM(ref chr, ids));
        }
    }
}
