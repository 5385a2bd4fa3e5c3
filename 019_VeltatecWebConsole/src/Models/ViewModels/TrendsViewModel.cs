using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    ///     ViewModel для отображения трендов.
    /// </summary>
    public class TrendsViewModel
    {
        /// <summary>
        ///     Вывод в Excel.
        /// </summary>
        public bool Export { get; set; }
        /// <summary>
        ///     Загруженные коэффициенты для имён компонентов.
        /// </summary>
        public ComponentNames ComponentNamesInstance { get; set; }
        /// <summary>
        ///     Загруженные коэффициенты для имён свойств.
        /// </summary>
        public PropertyNames PropertyNamesInstance { get; set; }
        /// <summary>
        ///     Загруженные коэффициенты для имён потоков.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }
        /// <summary>
        ///     Время начала выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsDateFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeFrom { get; set; }
        /// <summary>
        ///     Время конца выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsDateTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeTo { get; set; }
        /// <summary>
        ///     Группировать по часам, дням, неделям, месяцам, годам.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsGroupBy", ResourceType = typeof(Resources.Resources))]
        public int GroupBy { get; set; }
        /// <summary>
        ///     Строковой идентификатор имени компонента или свойства (в ПО "ГазЭксперт").
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsNameId", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }
        /// <summary>
        ///     Номер хроматографического потока.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        /// <summary>
        ///     Продолжительность вычисления.
        /// </summary>
        public TimeSpan CalculatedTime { get; set; }
        /// <summary>
        ///     Имя компонента или свойства.
        /// </summary>
        [Display(Name = "VmTrendsName", ResourceType = typeof(Resources.Resources))]
        public string Name
        {
            get
            {
                // Component lookup comes first, and a result equal to NameId means no component
                // name was found.
                var ret = ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;
                if (ret != NameId)
                    return ret;
                // Property names are only consulted for ids that are not components. If no
                // property name exists either, the id itself is shown.
                var ret1 = PropertyNames.GetName(NameId);
                return ret1 != NameId ? ret1 : NameId;
            }
        }
        /// <summary>
        ///     Список компонентов и свойств.
        /// </summary>
        public SelectList NameIdSelectList
        {
            get
            {
                // Components keep their source order, and properties are appended after them. Only
                // the resource fallback for properties is sorted by display name.
                var list = ComponentNamesInstance?.GetList(NameId, false).ToList() ?? ComponentNames.GetResourcesList().ToList();
                list.AddRange(PropertyNamesInstance?.GetList(NameId) ?? PropertyNames.GetResourcesList().OrderBy(x => x.Value));
                return new SelectList(list, "Key", "Value");
            }
        }
        /// <summary>
        ///     Список вариантов группировки.
        /// </summary>
        public static SelectList GroupBySelectList => new SelectList(new Dictionary<int, string>
        {
            {-1, Resources.Resources.VmTrendsGroupByNone},
            {0, Resources.Resources.VmTrendsGroupByHour},
            {1, Resources.Resources.VmTrendsGroupByDay},
            {2, Resources.Resources.VmTrendsGroupByWeek},
            {3, Resources.Resources.VmTrendsGroupByMonth},
            {4, Resources.Resources.VmTrendsGroupByYear}
        }, "Key", "Value");
        /// <summary>
        ///     Список потоков.
        /// </summary>
        public SelectList FlowNumberSelectList
        {
            get
            {
                // Falls back to 32 flows numbered 0–31, shown to users as 1–32.
                var list = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList("").Select(x => new SelectListItem { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList()
                    : Enumerable.Range(0, 32).Select(x => new SelectListItem { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();
                // −1 means all flows and matches the FlowNumber default set in the constructors.
                list.Insert(0, new SelectListItem { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
                return new SelectList(list, "Value", "Text");
            }
        }
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public TrendsViewModel()
        {
            DateTimeFrom = DateTime.Now.Date.AddDays(-1);
            DateTimeTo = DateTime.Now;
            // −1 preselects "all flows" and GroupBy −1 preselects no grouping, matching the first
            // entries of the two lists.
            FlowNumber = -1;
            GroupBy = -1;
            Export = false;
            CalculatedTime = new TimeSpan(0);
        }
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public TrendsViewModel(ComponentNames componentNames, PropertyNames propertyNames, FlowNames flowNames, TimeSpan calculatedTime)
        {
            DateTimeFrom = DateTime.Now.Date.AddDays(-1);
            DateTimeTo = DateTime.Now;
            FlowNumber = -1;
            GroupBy = -1;
            ComponentNamesInstance = componentNames;
            PropertyNamesInstance = propertyNames;
            FlowNamesInstance = flowNames;
            CalculatedTime = calculatedTime;
            Export = false;
        }
        /// <summary>
        ///     Данные для 1-го графика.
        /// </summary>
        public IEnumerable<double[]> Data { get; private set; }
        /// <summary>
        ///     Среднее для 1-го графика.
        /// </summary>
        public double M { get; private set; }
        /// <summary>
        ///     Отклонение для 1-го графика.
        /// </summary>
        public double S { get; private set; }
        /// <summary>
        ///     Относительные значения (концентрация/корректирующий коэффициент) для 2-го графика.
        /// </summary>
        public IEnumerable<double[]> DataR { get; private set; }
        /// <summary>
        ///     Относительные значения (максимальное значение/корректирующий коэффициент) для 2-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataRmax { get; private set; }
        /// <summary>
        ///     Результат статистического анализа на 1-м графике.
        /// </summary>
        public IEnumerable<string> DataAnalysisResult { get; private set; }
        /// <summary>
        ///     Результат статистического анализа на 2-м графике.
        /// </summary>
        public IEnumerable<string> DataRAnalysisResult { get; private set; }
        /// <summary>
        ///     Установить данные для графика для свойств.
        /// </summary>
        /// <param name="coefficient">Данные.</param>
        public void SetPropertyData(List<DataBase.Pair<DateTime, double>> coefficient)
        {
            if (coefficient == null)
            {
                M = S = 0;
                Data = null;
                DataAnalysisResult = null;
                DataR = null;
                DataRmax = null;
                DataRAnalysisResult = null;
                return;
            }
            // An empty non-null list is not caught by the null check here, so M and S become NaN.
            // SetPeakData guards against that case.
            M = coefficient.Sum(x => x.Second) / coefficient.Count;
            // Sample deviation with n−1, e.g. 10 and 14 give M = 12 and S ≈ 2.83. A single point
            // gives NaN.
            S = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Second - M, 2)) / (coefficient.Count - 1));
            Data = coefficient.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            // Properties have only the first chart, so the analysis and relative-value series are
            // cleared to avoid showing leftovers from a previous call.
            DataAnalysisResult = null;
            DataR = null;
            DataRmax = null;
            DataRAnalysisResult = null;
        }
        /// <summary>
        ///     Установить данные для графика для пиков.
        /// </summary>
        /// <param name="coefficient">Данные.</param>
        /// <param name="options">Параметры анализа.</param>
        public void SetPeakData(List<DataBase.Triple<DateTime, double, double>> coefficient, DataBase.Models.SchewhartOptions options)
        {
            // Empty input is treated like null here, which avoids the division by zero in the
            // mean.
            if (coefficient == null || coefficient.Count == 0)
            {
                M = S = 0;
                Data = null;
                DataAnalysisResult = null;
                DataR = null;
                DataRmax = null;
                DataRAnalysisResult = null;
                return;
            }
            M = coefficient.Sum(x => x.Second) / coefficient.Count;
            // With exactly one point the n−1 divisor is zero and S is NaN.
            S = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Second - M, 2)) / (coefficient.Count - 1));
            // Only the Second value is charted. Third is not used by this method, and all
            // second-chart series are cleared.
            Data = coefficient.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            DataAnalysisResult = null;
            DataR = null;
            DataRmax = null;
            DataRAnalysisResult = null;
        }
    }
}
