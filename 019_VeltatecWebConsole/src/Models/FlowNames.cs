/*
 * Builds display labels for flows from the WebOptions.FlowNames entries. Each entry holds a
 * zero-based number in First, a flag in Second and an optional caption in Third. A label shows the
 * number plus one, followed by the caption when the caption is not blank.
 */
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
    public class FlowNames
    {
        public WebOptions WebOptions { get; set; }

        public FlowNames(WebOptions webOptions)
        {
            WebOptions = webOptions;
        }

        public IEnumerable<KeyValuePair<int, string>> GetList(string current_property = "")
        {
            // With no options there are no flows to list, so an empty list is returned.
            if (WebOptions == null)
            {
                return new List<KeyValuePair<int, string>>();
            }

            // Only entries whose Second is "1" are listed, so entry 0 with caption Main becomes
            // (0, "1 – Main").
            return WebOptions.FlowNames.Where(x => x.Second == "1").Select(x => new KeyValuePair<int, string>(
				x.First, string.IsNullOrWhiteSpace(x.Third) ? (x.First + 1).ToString(Resources.Resources.Culture) :
				                                 $"{x.First + 1} – {x.Third}"));
        }

        public string GetName(int flowNumber)
        {
            if (WebOptions == null)
            {
                return (flowNumber + 1).ToString(Resources.Resources.Culture);
            }

            // The -1 "all flows" check comes after the null test, so with no options -1 prints as
            // "0".
            if (flowNumber == -1)
            {
                return Resources.Resources.VmShewhartFlowNumberAll;
            }

            // GetName ignores the Second flag, so flows left out of GetList still show their
            // caption.
            var item = WebOptions.FlowNames.FirstOrDefault(x => x.First == flowNumber);
            if (item != null && !string.IsNullOrWhiteSpace(item.Third))
            {
                return $"{flowNumber + 1} – {item.Third}";
            }

            return (flowNumber + 1).ToString(Resources.Resources.Culture);
        }
    }
}
