/*
 * Two settings values that are stored as pipe-separated strings and parsed back by their
 * constructors. Parsing is lenient. If the name and the second field cannot be read, the object
 * keeps its defaults: NameId null and FlowNumber -1. Later fields are optional, and each falls
 * back to its default when it is absent or unparsable.
 */
using System;
using System.Globalization;

namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Component whose concentration comes from outside the chromatogram, stored as
    /// "NameId|Concentration|FlowNumber|SourceId".
    /// </summary>
    public class ExternalComponent
    {
        public string NameId { get; set; }
        public double Concentration { get; set; }
        public int FlowNumber { get; set; } = -1;
        public Guid SourceId { get; set; }

        public ExternalComponent() { }

        /// <summary>
        /// Only the concentration is parsed with the given culture, and thousands separators are
        /// allowed. "N2|1,5" gives 1.5 under a culture whose decimal separator is a comma, but 15
        /// under the invariant culture, where the comma is a group separator. The flow number is
        /// parsed with the current culture instead.
        /// </summary>
        public ExternalComponent(string value, CultureInfo culture)
        {
            var splitted = value.Split('|');
            if (splitted.Length < 2 || !double.TryParse(splitted[1], NumberStyles.Float | NumberStyles.AllowThousands, culture.NumberFormat, out var concentration))
                return;
            NameId = splitted[0];
            Concentration = concentration;
            if (splitted.Length > 2 && int.TryParse(splitted[2], out var flowNumber))
                FlowNumber = flowNumber;
            if (splitted.Length > 3 && Guid.TryParse(splitted[3], out var sourceId))
                SourceId = sourceId;
        }

        /// <summary>
        /// Writes the concentration with the culture passed in, so a string round-trips only when
        /// writing and parsing use the same culture.
        /// </summary>
        public string ToString(CultureInfo culture)
        {
            return NameId + "|" + Concentration.ToString(culture) + "|" + FlowNumber.ToString(culture) + "|" + SourceId;
        }
    }

    /// <summary>
    /// Unit a component is reported in, stored as "NameId|Unit|FlowNumber".
    /// </summary>
    public class ComponentUnit
    {
        public string NameId { get; set; }
        public Unit Unit { get; set; }
        public int FlowNumber { get; set; } = -1;

        public ComponentUnit() { }

        public ComponentUnit(string value)
        {
            var splitted = value.Split('|');
            // Enum.TryParse accepts either an enum name, matched case-sensitively, or a number.
            if (splitted.Length < 2 || !Enum.TryParse(splitted[1], out Unit unit))
                return;
            NameId = splitted[0];
            Unit = unit;
            if (splitted.Length > 2 && int.TryParse(splitted[2], out var flowNumber))
                FlowNumber = flowNumber;
        }

        /// <summary>
        /// Writes the unit's name, which the string constructor parses back.
        /// </summary>
        public override string ToString()
        {
            return NameId + "|" + Unit + "|" + FlowNumber;
        }
    }
}
