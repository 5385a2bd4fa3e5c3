namespace Veltatec.WebConsole.Models.ViewModels
{
    using NPoco;

    /// <summary>
    /// Представление модели отфильтрованных хроматограмм
    /// </summary>
    public class ChromatogramFilteredViewModel
    {
        /// <summary>
        /// Фильтр Диапазон даты и времени
        /// </summary>
        public DateTimeRangeViewModel DateTimeRange { get; set; }

        /// <summary>
        /// Хроматограммы
        /// </summary>
        public Page<ChromatogramViewModel> Chromatogram { get; set; }
    }
}
