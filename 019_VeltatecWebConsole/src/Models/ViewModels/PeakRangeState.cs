namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    /// Values of PeakViewModel.RangeState: below the range -1, within it 0, above it 1.
    /// </summary>
    public static class PeakRangeState
    {
        public const int Normal = 0;
    }
}
