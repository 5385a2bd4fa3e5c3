namespace Veltatec.WebConsole.Models.ViewModels
{
    using NPoco;

    /// <summary>
    /// Представление модели отфильтрованных калибровок
    /// </summary>
    public class CalibrationFilteredViewModel
    {
        /// <summary>
        /// Фильтр Диапазон даты и времени
        /// </summary>
        public CalibrationDateTimeRangeViewModel CalibrationDateTimeRange { get; set; }

        /// <summary>
        /// Калибровки
        /// </summary>
        public Page<CalibrationViewModel> Calibration { get; set; }
    }
}
