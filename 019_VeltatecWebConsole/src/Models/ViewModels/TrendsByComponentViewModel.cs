using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    ///     ViewModel для отображения трендов по компонентам.
    /// </summary>
    public class TrendsByComponentViewModel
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
        ///     Загруженные коэффициенты для имён потоков.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }
        /// <summary>
        ///     Время начала выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsByComponentDateFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeFrom { get; set; }
        /// <summary>
        ///     Время конца выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsByComponentDateTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeTo { get; set; }
        /// <summary>
        ///     Номер хроматографического потока.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsByComponentFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        /// <summary>
        ///     Продолжительность вычисления.
        /// </summary>
        public TimeSpan CalculatedTime { get; set; }
        /// <summary>
        ///     Строковой идентификатор имени компонента (в ПО "ГазЭксперт").
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsByComponentNameId", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }
        /// <summary>
        ///     Имя выбранного компонента.
        /// </summary>
        [Display(Name = "VmTrendsByComponentName", ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;
        /// <summary>
        ///     Строковой идентификатор типа компонента.
        /// </summary>
        [Required]
        [Display(Name = "VmTrendsByComponentTrendNameId", ResourceType = typeof(Resources.Resources))]
        public string TrendNameId { get; set; }
        /// <summary>
        ///     Имя выбранного типа.
        /// </summary>
        [Display(Name = "VmTrendsByComponentTrendName", ResourceType = typeof(Resources.Resources))]
        public string TrendName => ComponentTrendNames.GetName(TrendNameId);
        /// <summary>
        ///     Список компонентов.
        /// </summary>
        public SelectList NameIdSelectList => new SelectList(ComponentNamesInstance?.GetList(NameId, false) ?? ComponentNames.GetResourcesList(), "Key", "Value");
        /// <summary>
        ///     Список идентификаторов типов компонента.
        /// </summary>
        public static SelectList TrendNameIdSelectList => new SelectList(ComponentTrendNames.GetList().OrderBy(x => x.Value), "Key", "Value");
        /// <summary>
        ///     Список потоков.
        /// </summary>
        public SelectList FlowNumberSelectList
        {
            get
            {
                // Without FlowNames the list falls back to 32 flows with values 0–31 shown as
                // 1–32, for example value 0 with text "1".
                var list = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList("").Select(x => new SelectListItem { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList()
                    : Enumerable.Range(0, 32).Select(x => new SelectListItem { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();
                // Value −1 is the "all flows" entry, inserted first so it is the top of the list.
                list.Insert(0, new SelectListItem { Text = Resources.Resources.VmTrendsByComponentFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
                // The constructor that takes no flow names leaves FlowNumber at 0, not −1, so the
                // first numbered flow is preselected rather than "all".
                return new SelectList(list, "Value", "Text");
            }
        }
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public TrendsByComponentViewModel()
        {
            // The interval starts at midnight of the day before, not exactly 24 hours back.
            DateTimeFrom = DateTime.Now.Date.AddDays(-1);
            DateTimeTo = DateTime.Now;
            CalculatedTime = new TimeSpan(0);
            Export = false;
        }
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public TrendsByComponentViewModel(ComponentNames componentNames, FlowNames flowNames, TimeSpan calculatedTime)
        {
            DateTimeFrom = DateTime.Now.Date.AddDays(-1);
            DateTimeTo = DateTime.Now;
            ComponentNamesInstance = componentNames;
            FlowNamesInstance = flowNames;
            CalculatedTime = calculatedTime;
            Export = false;
        }
        /// <summary>
        ///     Данные для графика по тенденции.
        /// </summary>
        public IEnumerable<double[]> Data { get; private set; }
        /// <summary>
        ///     Среднее.
        /// </summary>
        public double M { get; private set; }
        /// <summary>
        ///     Отклонение.
        /// </summary>
        public double S { get; private set; }
        /// <summary>
        ///     Установить данные для графика.
        /// </summary>
        /// <param name="coefficient">Данные.</param>
        public void SetData(List<DataBase.Pair<DateTime, double>> coefficient)
        {
            if (coefficient == null)
            {
                M = S = 0;
                Data = null;
                return;
            }
            // Divides by Count with no empty-list check, so an empty list gives NaN for M.
            M = coefficient.Sum(x => x.Second) / coefficient.Count;
            // Sample standard deviation with an n−1 divisor. A single point makes S NaN (0/0).
            // Example: 2 and 4 give M = 3 and S = sqrt(2/1) ≈ 1.414.
            S = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Second - M, 2)) / (coefficient.Count - 1));
            // Lazily evaluated projection into [timestamp, value] pairs for the chart.
            Data = coefficient.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
        }
    }
}
