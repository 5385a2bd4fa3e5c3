/*
 * Maps the peak and property tables as NPoco rows: one row per component peak and one per named
 * value calculated for a chromatogram. Ids are Guids that NPoco does not generate (AutoIncrement =
 * false), so every row needs its Id set before it is inserted. ChromatogramId ties both kinds of
 * row back to their chromatogram, and flow, assay date and assay type are also stored on each row.
 */
using System;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("peak")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Peak
    {
        public Guid Id { get; set; }
        public Guid ChromatogramId { get; set; }
        public double Area { get; set; }
        public double Height { get; set; }
        public double Concentration { get; set; }
        public double UConcentration { get; set; }
        public int FlowNumber { get; set; }
        public DateTime AssayDate { get; set; }
        public AssayType AssayType { get; set; }
        public double Time { get; set; }
        public string NameId { get; set; }
        public double Width05h { get; set; }
        public double PlatesCount { get; set; }
        public double RjMax { get; set; }
        public string RelativeComponent { get; set; } = "";
        public bool IsMassConcentration { get; set; }
        /// <summary>
        /// Guid.Empty when the peak belongs to no component group; SingleMixtureCalibration uses
        /// only such peaks.
        /// </summary>
        public Guid ComponentGroupId { get; set; }
        public bool IsTransformed { get; set; }
        public double RawConcentration { get; set; }
        public double RawUConcentration { get; set; }
        /// <summary>
        /// CoefficientAssayProcessing sets this to the concentration from calibration or an
        /// external value, before normalization changes Concentration.
        /// </summary>
        public double BaseConcentration { get; set; }
        public double BaseUConcentration { get; set; }
        public Unit Unit { get; set; }
        public Unit RawUnit { get; set; }
    }

    [TableName("property")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Property
    {
        public Guid Id { get; set; }
        public Guid ChromatogramId { get; set; }
        public int FlowNumber { get; set; }
        public DateTime AssayDate { get; set; }
        public AssayType AssayType { get; set; }
        public string NameId { get; set; }
        public double Value { get; set; }
        public double UValue { get; set; }
        public bool IsMassConcentration { get; set; }
    }
}
