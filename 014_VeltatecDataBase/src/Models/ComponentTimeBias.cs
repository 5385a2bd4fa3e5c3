/*
 * Two plain value types round-trip through pipe-delimited strings whose numbers are parsed and
 * formatted with a caller-supplied culture, so reading and writing must use the same culture.
 */
using System.Globalization;

namespace Veltatec.DataBase.Models
{
    public class ComponentTimeBias
    {
        public string NameId { get; set; }
        public string Method { get; set; }
        public double Standard { get; set; }
        
        public ComponentTimeBias() { }
        /// <summary>
        /// On a wrong field count or an unparsable number, the constructor returns early without
        /// throwing and leaves every property at its default. For example, "A|B|x" leaves NameId
        /// null and Standard at 0.
        /// </summary>
        public ComponentTimeBias(string value, CultureInfo culture)
        {
            // Split has no limit, so a pipe inside NameId or Method changes the field count and
            // the whole string is rejected.
            var splitted = value.Split('|');
            
            if (splitted.Length != 3)
            {
                return;
            }
            
            if (!double.TryParse(splitted[2], NumberStyles.Float | NumberStyles.AllowThousands, culture.NumberFormat, out var retentionTimeF))
            {
                return;
            }
            
            NameId = splitted[0];
            Method = splitted[1];
            Standard = retentionTimeF;
        }

        public string ToString(CultureInfo culture)
        {
            // Writes fields in the order the constructor reads them, for example "X|M|1.5" under
            // the invariant culture.
            return NameId + "|" + Method + "|" + Standard.ToString(culture);
        }
    }
    
    public class ComponentRange
    {
        public string NameId { get; set; }
        public double LowerRange { get; set; }
        public double UpperRange { get; set; }
        public int FlowNumber { get; set; }
        
        public ComponentRange() { }
        public ComponentRange(string value, CultureInfo culture)
        {
            var splitted = value.Split('|');
            
            if (splitted.Length != 4)
            {
                return;
            }
            
            if (!double.TryParse(splitted[1], NumberStyles.Float | NumberStyles.AllowThousands, culture.NumberFormat, out var lowerRange))
            {
                return;
            }
            
            if (!double.TryParse(splitted[2], NumberStyles.Float | NumberStyles.AllowThousands, culture.NumberFormat, out var upperRange))
            {
                return;
            }
            
            // FlowNumber is parsed with the default integer style, so thousands separators
            // accepted in the two ranges are not accepted here.
            if (!int.TryParse(splitted[3], out var flowNumber))
            {
                return;
            }
            
            NameId = splitted[0];
            LowerRange = lowerRange;
            UpperRange = upperRange;
            FlowNumber = flowNumber;
        }

        public string ToString(CultureInfo culture)
        {
            return NameId + "|" + LowerRange.ToString(culture) + "|" + UpperRange.ToString(culture) + "|" + FlowNumber.ToString(culture);
        }
    }
}
