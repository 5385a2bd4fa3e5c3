/*
 * Stores one row of constants and lets callers pick a value with a temperature enum instead of
 * naming a property. Z and B are kept for three measurement temperatures. Molar and mass heat
 * values are kept for four burnout temperatures, each in a V and an N variant. The getters only
 * read properties, so a row must be filled through its setters before any lookup; an unset value
 * reads as 0.
 */
namespace Veltatec.Calc
{
    /// <summary>
    /// Every property is public and settable, and nothing here checks ranges or ties Num or Name to
    /// the numeric constants.
    /// </summary>
    public class ConstRow
    {
        public int Num { get; set; }
        public string Name { get; set; }

        public double Mm { get; set; }

        /// <summary>
        /// Z0, Z15 and Z20 pair with B0, B15 and B20 by temperature, and GetZ and GetB choose among
        /// them.
        /// </summary>
        public double Z0 { get; set; }

        public double B0 { get; set; }
        public double Z15 { get; set; }
        public double B15 { get; set; }
        public double Z20 { get; set; }
        public double B20 { get; set; }

        // Molar calculation constants
        public double Mol25V { get; set; }
        public double Mol25N { get; set; } // Low cal

        public double Mol20V { get; set; }
        public double Mol20N { get; set; }

        public double Mol15V { get; set; }
        public double Mol15N { get; set; }

        public double Mol0V { get; set; }
        public double Mol0N { get; set; }

        // Weight calculation constants
        public double Mass25V { get; set; }
        public double Mass25N { get; set; } // Low cal

        public double Mass20V { get; set; }
        public double Mass20N { get; set; }

        public double Mass15V { get; set; }
        public double Mass15N { get; set; }

        public double Mass0V { get; set; }
        public double Mass0N { get; set; }

        /// <summary>
        /// Returns Mm as stored; unlike the other getters it takes no temperature.
        /// </summary>
        public double GetMm()
        {
            return this.Mm;
        }

        /// <summary>
        /// An enum value other than T0, T15 or T20 falls to default and yields 0, which a caller
        /// cannot tell apart from a Z stored as 0.
        /// </summary>
        public double GetZ(MeasureTemperature temp1)
        {
            switch (temp1)
            {
                case MeasureTemperature.T0:
                    return this.Z0;

                case MeasureTemperature.T15:
                    return this.Z15;

                case MeasureTemperature.T20:
                    return this.Z20;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same selection as GetZ, but an unmatched temperature yields 1 instead of 0, which leaves
        /// a value unchanged if the result is used as a multiplier.
        /// </summary>
        public double GetB(MeasureTemperature temp1)
        {
            switch (temp1)
            {
                case MeasureTemperature.T0:
                    return this.B0;

                case MeasureTemperature.T15:
                    return this.B15;

                case MeasureTemperature.T20:
                    return this.B20;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// A true highest reads the V fields and a false one reads the N fields, so (false, T25)
        /// returns Mol25N; an enum value outside T0, T15, T20 and T25 matches neither switch and
        /// reaches the final return 0.
        /// </summary>
        public double GetMolarHeat(bool highest, BurnoutTemperature temp1)
        {
            if (highest)
            {
                switch (temp1)
                {
                    case BurnoutTemperature.T0:
                        return this.Mol0V;

                    case BurnoutTemperature.T15:
                        return this.Mol15V;

                    case BurnoutTemperature.T20:
                        return this.Mol20V;

                    case BurnoutTemperature.T25:
                        return this.Mol25V;
                }
            }
            else
            {
                switch (temp1)
                {
                    case BurnoutTemperature.T0:
                        return this.Mol0N;

                    case BurnoutTemperature.T15:
                        return this.Mol15N;

                    case BurnoutTemperature.T20:
                        return this.Mol20N;

                    case BurnoutTemperature.T25:
                        return this.Mol25N;
                }
            }

            return 0;
        }

        /// <summary>
        /// Mirrors GetMolarHeat over the Mass fields with the same V/N split and the same 0
        /// fallback, so a new BurnoutTemperature needs a case in both methods.
        /// </summary>
        public double GetMassHeat(bool highest, BurnoutTemperature temp1)
        {
            if (highest)
            {
                switch (temp1)
                {
                    case BurnoutTemperature.T0:
                        return this.Mass0V;

                    case BurnoutTemperature.T15:
                        return this.Mass15V;

                    case BurnoutTemperature.T20:
                        return this.Mass20V;

                    case BurnoutTemperature.T25:
                        return this.Mass25V;
                }
            }
            else
            {
                switch (temp1)
                {
                    case BurnoutTemperature.T0:
                        return this.Mass0N;

                    case BurnoutTemperature.T15:
                        return this.Mass15N;

                    case BurnoutTemperature.T20:
                        return this.Mass20N;

                    case BurnoutTemperature.T25:
                        return this.Mass25N;
                }
            }

            return 0;
        }
    }
}
