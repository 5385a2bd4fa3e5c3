/*
 * Pairs the intervention filter with one NPoco page of intervention rows for a view.
 */
using NPoco;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class InterventionFilteredViewModel
    {
        public InterventionDateTimeRangeViewModel InterventionDateTimeRange { get; set; }

        public Page<InterventionViewModel> Intervention { get; set; }
    }
}
