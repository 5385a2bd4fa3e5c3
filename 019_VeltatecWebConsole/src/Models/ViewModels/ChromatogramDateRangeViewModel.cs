namespace Veltatec.WebConsole.Models.ViewModels
{
    #region <<Using>>
    
    using System;

    #endregion

    /// <summary>
    /// Представление класса диапазона времени хроматограммы
    /// </summary>
    public class ChromatogramDateRangeViewModel
    {
        /// <summary>
        /// Фильтр
        /// </summary>
        public DateTimeRangeViewModel DateRange { get; set; }

        /// <summary>
        /// Midle хроматограмма
        /// </summary>
        public MiddleChromatogramViewModel Chromatogram { get; set; }

        /// <summary>
        /// CalculatedTime
        /// </summary>
        public TimeSpan CalculatedTime { get; set; }
    }
}
