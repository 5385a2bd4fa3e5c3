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
    }
}
