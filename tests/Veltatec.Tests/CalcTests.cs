using System.Collections.Generic;
using Veltatec.Calc;
using Xunit;

namespace Veltatec.Tests
{
    public class CalcTests
    {
        [Fact]
        public void CalibrationCoefficientIsMeanOfConcentrationOverArea()
        {
            var reason = Calibrator.CalcCalibCoeff(new List<double> { 50, 25, 20 }, 100, out var average, out var spread);
            Assert.Equal(0, reason);
            Assert.Equal((2 + 4 + 5) / 3.0, average, 9);
            Assert.Equal((5 - 2) / average * 100, spread, 9);
        }

        [Fact]
        public void CalibrationFlagsEachZeroArea()
        {
            var reason = Calibrator.CalcCalibCoeff(new List<double> { 50, 0 }, 100, out _, out _);
            Assert.Equal(0b110, reason);
        }

        [Fact]
        public void Gost31369GivesPropertiesOfThreeComponentGas()
        {
            // Methane (1) by difference, so the 50 entered becomes 90; ethane (2) 6 %, nitrogen (52) 4 %.
            // Expected values by hand from GostTable rows (b at 20 C, Hs at 25 C).
            var gost = new Gost31369();
            gost.AddComponent(1, 50);
            gost.AddComponent(2, 6);
            gost.AddComponent(52, 4);
            gost.Calculate(true, BurnoutTemperature.T25, MeasureTemperature.T20, out var r);
            Assert.Equal(90, gost.GetMethane(), 9);
            // Z = 1 - (0.9*0.0436 + 0.06*0.0894 + 0.04*0.0173)^2
            Assert.Equal(0.997948272, r.Zmix, 9);
            // M = 0.9*16.043 + 0.06*30.070 + 0.04*28.0135
            Assert.Equal(17.36344, r.M, 9);
            // Hs = 0.9*890.63 + 0.06*1560.69 kJ/mol; per m3: Hs*p/(Z*R*T)
            Assert.Equal(895.2084, r.HmolV, 9);
            Assert.Equal(37.291184, r.HvolV, 6);
            // rho = M*p/(Z*R*T), p = 101.325 kPa, R = 8.31451, T = 293.15 K
            Assert.Equal(0.72329888, r.Ro, 8);
            // Methane per kilogram: higher heat at 15 C and lower at 0 C, the molar values over M.
            Assert.Equal(891.56 / 16.043, GostTable.GetMassHeat(1, true, BurnoutTemperature.T15), 2);
            Assert.Equal(802.82 / 16.043, GostTable.GetMassHeat(1, false, BurnoutTemperature.T0), 2);
        }
    }
}