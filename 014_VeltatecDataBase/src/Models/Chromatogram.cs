/*
 * NPoco mapping for the chromatogram table. Child data sits in lists marked Ignore, which NPoco
 * neither reads nor writes: peaks, properties, component ranges and time biases. Only the two
 * SerializedColumn members are stored, each as one serialized column. AddPeak and AddProperty
 * build child rows with fresh Guids and copy ChromatogramId from Id at the moment of the call. Id
 * must therefore be set before they are called, and changing Id afterwards leaves earlier children
 * pointing at the old value. GetProperty reads back from the same Properties list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("chromatogram")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Chromatogram
    {
        public Guid Id { get; set; }
        public DateTime AssayDate { get; set; }
        public AssayType AssayType { get; set; }
        public int FlowNumber { get; set; }
        public Guid CalibrationId { get; set; }
        public bool IsGasChecking { get; set; }
        public float AtmospherePressure { get; set; }
        public Guid RelativeResponseTableId { get; set; }
        public bool IsMassConcentration { get; set; }
        public bool IsMissingComponents { get; set; }

        [SerializedColumn]
        public Dictionary<string, double> TransformationParameters { get; set; }

        [SerializedColumn]
        public List<Pair<TransformationFormula, List<string>>> TransformedPeaks { get; set; }

        /// <summary>
        /// Marked Ignore, so saving a Chromatogram does not save its peaks; they are separate peak
        /// rows linked by ChromatogramId.
        /// </summary>
        [Ignore]
        public List<Peak> Peaks { get; set; }

        [Ignore]
        public List<Property> Properties { get; set; }

        /// <summary>
        /// Lower and upper bound of the measuring range per component, as used for this run.
        /// </summary>
        [Ignore]
        public Dictionary<string, Pair<double, double>> ComponentRanges { get; set; }

        [Ignore]
        public Dictionary<string, Triple<double, double, double>> ComponentTimeBiases { get; set; }

        /// <summary>
        /// Every collection is created here and AssayType starts as Normal, so a new chromatogram
        /// has no null lists.
        /// </summary>
        public Chromatogram()
        {
            AssayType = AssayType.Normal;
            Peaks = new List<Peak>();
            Properties = new List<Property>();
            ComponentRanges = new Dictionary<string, Pair<double, double>>();
            ComponentTimeBiases = new Dictionary<string, Triple<double, double, double>>();
            TransformationParameters = new Dictionary<string, double>();
            TransformedPeaks = new List<Pair<TransformationFormula, List<string>>>();
        }

        /// <summary>
        /// Concentration, RawConcentration and BaseConcentration all start as the given
        /// concentration, and Unit and RawUnit as the given unit. A null relativeComponent becomes
        /// an empty string. For example, AddPeak(n, 1.2, 500, 40, 95.1) adds a peak with all three
        /// concentrations at 95.1 and with zero width, plates count and RjMax.
        /// </summary>
        public void AddPeak(string nameId, double time, double area, double height, double concentration,
            double width05h = 0, double platesCount = 0, double rjMax = 0, Unit unit = default, string relativeComponent = "")
        {
            Peaks.Add(new Peak
            {
                Id = Guid.NewGuid(),
                ChromatogramId = Id,
                NameId = nameId,
                Time = time,
                Area = area,
                Height = height,
                Concentration = concentration,
                RawConcentration = concentration,
                BaseConcentration = concentration,
                Width05h = width05h,
                PlatesCount = platesCount,
                RjMax = rjMax,
                Unit = unit,
                RawUnit = unit,
                RelativeComponent = relativeComponent ?? ""
            });
        }

        /// <summary>
        /// Names are not checked for duplicates; a second property with the same NameId is simply
        /// appended.
        /// </summary>
        public void AddProperty(string nameId, double value, double uValue = 0)
        {
            Properties.Add(new Property { Id = Guid.NewGuid(), ChromatogramId = Id, NameId = nameId, Value = value, UValue = uValue });
        }

        /// <summary>
        /// Value of the named property, 0 when the chromatogram has none.
        /// </summary>
        public double GetProperty(string nameId)
        {
            // With duplicate names the first one added wins. An absent name and a property whose
            // Value is 0 both return 0, so the result cannot tell the two apart.
            return Properties.FirstOrDefault(x => x.NameId == nameId)?.Value ?? 0;
        }
    }
}
