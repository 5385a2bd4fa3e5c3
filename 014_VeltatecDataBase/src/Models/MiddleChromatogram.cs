/*
 * Plain result classes with no table attributes, filled from query results rather than mapped to
 * tables. Each one holds averaged values together with a Count. MiddleChromatogram's Peaks and
 * Properties start as empty lists, so an average with no matching rows still has non-null lists.
 */
using System;
using System.Collections.Generic;

namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Averages over a set of chromatograms, built by the chromatogram service's queries.
    /// </summary>
    public class MiddleChromatogram
    {
        public DateTime AssayDate { get; set; }
        public long Count { get; set; }
        public bool IsMassConcentration { get; set; }
        public List<MiddlePeak> Peaks { get; set; } = new List<MiddlePeak>();
        public List<MiddleProperty> Properties { get; set; } = new List<MiddleProperty>();
    }

    public class MiddlePeak
    {
        public string NameId { get; set; }
        public DateTime AssayDate { get; set; }
        public double AvgTime { get; set; }
        public double AvgArea { get; set; }
        public double AvgHeight { get; set; }
        public double AvgConcentration { get; set; }
        public double AvgUConcentration { get; set; }
        public long Count { get; set; }
        public Guid ComponentGroupId { get; set; }
        public Unit Unit { get; set; }
    }

    public class MiddleProperty
    {
        public string NameId { get; set; }
        public DateTime AssayDate { get; set; }
        public double AvgValue { get; set; }
        public double UValue { get; set; }
        public long Count { get; set; }
    }
}
