/*
 * Holds gas component mole fractions keyed by index and derives mixture properties from them.
 * Callers fill fractions with AddComponent (percent in, fraction stored), optionally clearing
 * first, then call Calculate. Calculate can overwrite component 1 with the remainder, sums
 * fraction-weighted GostTable values, and fills a Gost31369Result with compressibility, molar
 * mass, densities, heating values and Wobbe indices. Fractions persist between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Calc
{
    public enum BurnoutTemperature
    {
        T0,
        T15,
        T20,
        T25,
        /// <summary>
        /// Each K alias has the same value as the T member in the same position, so both names
        /// compare equal.
        /// </summary>
        K273 = T0, K288 = T15, K293 = T20, K298 = T25
    }

    public enum MeasureTemperature
    {
        T0,
        T15,
        T20,
        K273 = T0, K288 = T15, K293 = T20
    }

    /// <summary>
    /// Filled only by Calculate. Each V/N pair comes from GetMolarHeat called with true and with
    /// false. Values with a 0 suffix are taken before the division by Zmix.
    /// </summary>
    public class Gost31369Result
    {
        public double Zmix { get; set; }
        public double M { get; set; }
        public double HmolV { get; set; }
        public double HmolN { get; set; }
        public double HmassV { get; set; }
        public double HmassN { get; set; }
        public double HvolV0 { get; set; }
        public double HvolN0 { get; set; }
        public double HvolV { get; set; }
        public double HvolN { get; set; }
        public double Ro0 { get; set; }
        public double Ro { get; set; }
        public double D0 { get; set; }
        public double D { get; set; }
        public double WobbeV0 { get; set; }
        public double WobbeN0 { get; set; }
        public double WobbeV { get; set; }
        public double WobbeN { get; set; }
        public bool IsMethaneByDifference { get; set; }
        public BurnoutTemperature BurnoutTemperature { get; set; }
        public MeasureTemperature MeasureTemperature { get; set; }
    }

    public class Gost31369
    {
        #region Procedures

        /// <summary>
        /// Clear all components
        /// </summary>
        public void ClearComponents()
        {
            _moleFraction.Clear();
        }

        /// <summary>
        /// Updates mole fraction for component
        /// </summary>
        /// <param name="index">Internal standard index</param>
        /// <param name="value">Mole fraction, percents</param>
        public void AddComponent(int index, double value)
        {
            // Repeated indices accumulate: adding 5 and then 3 for index 2 stores 0.08.
            if(_moleFraction.ContainsKey(index))
                _moleFraction[index] += value/100.0;
            else
                _moleFraction.Add(index, value/100);
        }

        /// <summary>
        /// Gets mole fraction for component by index
        /// </summary>
        /// <param name="index">Internal standard index</param>
        /// <returns>Mole fraction, percents</returns>
        public double GetComponent(int index)
        {
            // Absent components read as 0, and stored fractions are scaled back to percent.
            return _moleFraction.ContainsKey(index) ? _moleFraction[index] * 100 : 0;
        }

        public double GetMethane()
        {
            // Index 1 is the component that CalcMethaneFraction recomputes.
            return GetComponent(1);
        }

        /// <summary>
        /// Always returns 0. With methaneAsDiff the stored fraction of component 1 is replaced, and
        /// the change stays after the call.
        /// </summary>
        public int Calculate(bool methaneAsDiff, 
            BurnoutTemperature temperatureB,
            MeasureTemperature temperatureM,
            out Gost31369Result result)
        {
            result = new Gost31369Result
            {
                IsMethaneByDifference = methaneAsDiff,
                BurnoutTemperature = temperatureB,
                MeasureTemperature = temperatureM
            };
            if(methaneAsDiff) CalcMethaneFraction();
            double a = 0, mw = 0;
            foreach (var frct in _moleFraction)
            {
                a += frct.Value*GostTable.GetB(frct.Key, temperatureM);
                mw += frct.Value*GostTable.GetMm(frct.Key);
            }
            // Zmix = 1 − (Σ x·b)², so a = 0.05 gives 0.9975. The D, Ro, Hvol and Wobbe values
            // without a 0 suffix are divided by it.
            result.Zmix = 1 - a*a;
            result.M = mw;
            // D0 is the molar mass over a constant, and D corrects it by GetZAir and Zmix.
            result.D0 = mw/28.9626;
            result.D = result.D0*GostTable.GetZAir(temperatureM)/result.Zmix;
            result.Ro0 = mw*GostTable.GetPrt(temperatureM);
            result.Ro = result.Ro0/result.Zmix;
            double v = 0, n = 0;
            foreach (var frct in _moleFraction )
            {
                v += frct.Value*GostTable.GetMolarHeat(frct.Key, true, temperatureB);
                n += frct.Value*GostTable.GetMolarHeat(frct.Key, false, temperatureB);
            }
            result.HmolV = v;
            result.HmolN = n;
            // An empty composition gives M = 0, where division would produce NaN or infinity.
            if (result.M > 0)
            {
                result.HmassV = result.HmolV/result.M;
                result.HmassN = result.HmolN/result.M;
            }
            else
            {
                result.HmassV = result.HmassN = 0;
            }
            result.HvolV0 = result.HmolV*GostTable.GetPrt(temperatureM);
            result.HvolV = result.HvolV0 / result.Zmix;
            result.HvolN0 = result.HmolN*GostTable.GetPrt(temperatureM);
            result.HvolN = result.HvolN0 / result.Zmix;
            // The square root needs a positive density, otherwise the Wobbe values are set to 0.
            if (result.D0 > 0)
            {
                result.WobbeV0 = result.HvolV0 / Math.Sqrt(result.D0);
                result.WobbeN0 = result.HvolN0 / Math.Sqrt(result.D0);
            }
            else
            {
                result.WobbeV0 = result.WobbeN0 = 0;
            }
            if (result.D > 0)
            {
                result.WobbeV = result.HvolV / Math.Sqrt(result.D);
                result.WobbeN = result.HvolN / Math.Sqrt(result.D);
            }
            else
            {
                result.WobbeV = result.WobbeN = 0;
            }
            return 0;
        }

        /// <summary>
        /// Recalculates fraction of methane component as the remainder after all other components
        /// </summary>
        private void CalcMethaneFraction()
        {
            // Others totalling 0.03 give component 1 a fraction of 0.97. It is added if absent,
            // and a sum above 1 makes it negative.
            var sum = _moleFraction.Where(frct => frct.Key != 1).Sum(frct => frct.Value);
            _moleFraction[1] = 1 - sum;
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Values are fractions (percent / 100), not percent.
        /// </summary>
        private readonly Dictionary<int, double> _moleFraction = new Dictionary<int, double>();
        #endregion
  
    }
}
