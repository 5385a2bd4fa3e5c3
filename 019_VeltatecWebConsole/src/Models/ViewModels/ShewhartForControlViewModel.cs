using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    ///     ViewModel для отображения диаграммы по Шухарту на странице контроля.
    /// </summary>
    public class ShewhartForControlViewModel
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
        ///     Время начала выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmShewhartDateFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateFrom { get; set; }
        /// <summary>
        ///     Время конца выводимого интервала.
        /// </summary>
        [Required]
        [Display(Name = "VmShewhartDateTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTo { get; set; }
        /// <summary>
        ///     Строковой идентификатор имени компонента (в ПО "ГазЭксперт").
        /// </summary>
        [Required]
        [Display(Name = "VmShewhartNameId", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }
        /// <summary>
        ///     Имя выбранного компонента.
        /// </summary>
        [Display(Name = "VmShewhartName", ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;
        /// <summary>
        ///     Идентификатор выбранной смеси.
        /// </summary>
        [Display(Name = "VmShewhartForControlMixtureId", ResourceType = typeof(Resources.Resources))]
        public Guid SelectedMixture { get; set; }
        /// <summary>
        ///     Перечень смесей gazVeltatec.
        /// </summary>
        public List<SelectListItem> Mixtures { get; set; }
        /// <summary>
        ///     Количество смесей в сессии браузера.
        /// </summary>
        public int MixturesCount { get; set; }
        /// <summary>
        ///     Список компонентов.
        /// </summary>
        public SelectList NameIdSelectList => new SelectList(ComponentNamesInstance?.GetList(NameId, false) ?? ComponentNames.GetResourcesList(), "Key", "Value");
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public ShewhartForControlViewModel()
        {
            // DateFrom and DateTo each read the clock separately, so the interval is one day give
            // or take the ticks between the calls. TrendsViewModel instead starts at midnight of
            // the previous day.
            DateFrom = DateTime.Now.AddDays(-1);
            DateTo = DateTime.Now;
            // Guid.Empty stands for "all mixtures" and matches the Value of the single default
            // list entry below.
            SelectedMixture = Guid.Empty;
            Mixtures = new List<SelectListItem>
            {
                new SelectListItem
                {
                    Value = Guid.Empty.ToString(),
                    Text = Resources.Resources.VmShewhartForControlMixtureAll
                }
            };
            // Counts the "all" entry added above, so it must be kept in step with Mixtures.
            MixturesCount = 1;
            Export = false;
        }
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public ShewhartForControlViewModel(ComponentNames componentNames)
        {
            // Same defaults as the parameterless constructor. The only difference is that names
            // come from the supplied ComponentNames.
            DateFrom = DateTime.Now.AddDays(-1);
            DateTo = DateTime.Now;
            SelectedMixture = Guid.Empty;
            Mixtures = new List<SelectListItem>
            {
                new SelectListItem
                {
                    Value = Guid.Empty.ToString(),
                    Text = Resources.Resources.VmShewhartForControlMixtureAll
                }
            };
            MixturesCount = 1;
            ComponentNamesInstance = componentNames;
            Export = false;
        }
        /// <summary>
        ///     Данные для 1-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataX { get; private set; }
        /// <summary>
        ///     Среднее для 1-го графика по Шухарту.
        /// </summary>
        public double M { get; private set; }
        /// <summary>
        ///     Отклонение для 1-го графика по Шухарту.
        /// </summary>
        public double S { get; private set; }
        /// <summary>
        ///     Относительные значения (концентрация/корректирующий коэффициент) для 2-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataRConcentration { get; private set; }
        /// <summary>
        ///     Относительные значения (максимальное значение/корректирующий коэффициент) для 2-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataRConcentrationmax { get; private set; }
        /// <summary>
        ///     Относительные значения (коэффициент/корректирующий коэффициент) для 3-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataRMixture { get; private set; }
        /// <summary>
        ///     Относительные значения (максимальное значение/корректирующий коэффициент) для 3-го графика по Шухарту.
        /// </summary>
        public IEnumerable<double[]> DataRMixturemax { get; private set; }
        /// <summary>
        ///     Результат статистического анализа на 1-м графике по Шухарту.
        /// </summary>
        public IEnumerable<string> DataXAnalysisResult { get; private set; }
        /// <summary>
        ///     Результат статистического анализа на 2-м графике по Шухарту.
        /// </summary>
        public IEnumerable<string> DataRConcentrationAnalysisResult { get; private set; }
        /// <summary>
        ///     Результат статистического анализа на 3-м графике по Шухарту.
        /// </summary>
        public IEnumerable<string> DataRMixtureAnalysisResult { get; private set; }
        /// <summary>
        ///     Установить данные для 1-го графика.
        /// </summary>
        /// <param name="coefficient">Данные.</param>
        /// <param name="options">Параметры анализа.</param>
        /// <param name="roundNumPoints">Количество знаков после запятой для концентрации.</param>
        public void SetDataX(List<DataBase.Pair<DateTime, double>> coefficient, DataBase.Models.SchewhartOptions options, int roundNumPoints)
        {
            if (coefficient == null)
            {
                // DataXAnalysisResult is left as it was here, so a value from an earlier call
                // survives a null input.
                M = S = 0;
                DataX = null;
                return;
            }
            // The mean divides by Count, so an empty non-null list yields NaN rather than being
            // caught by the null check above.
            M = coefficient.Sum(x => x.Second) / coefficient.Count;
            // Sample standard deviation with an n−1 divisor. With one point it becomes 0/0 and S
            // is NaN, and with none it is NaN too. Example: values 1, 2, 3 give M = 2 and S =
            // sqrt(2/2) = 1.
            S = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Second - M, 2)) / (coefficient.Count - 1));
            // Deferred LINQ query that is re-enumerated each time it is read. Later changes to the
            // source list show up in the chart points.
            DataX = coefficient.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            // The analysis gets the same M and S computed above, so these must be set before this
            // call.
            DataXAnalysisResult = WebConsole.Global.SchewhartAnalysis.PerformSchewhartAnalysis(DataX, M, S, options, roundNumPoints);
        }
        /// <summary>
        ///     Установить данные для 2-го, 3-го графиков.
        /// </summary>
        /// <param name="dataConcentration">Данные по концентрации компонентов.</param>
        /// <param name="dataMixture"> Данные по коэффициентам корректировки в выбранной смеси.</param>
        /// <param name="roundNumPoints">Количество знаков после запятой для концентрации.</param>
        public void SetDataR(List<DataBase.Triple<DateTime, double, double>> dataConcentration, List<DataBase.Triple<DateTime, double, double>> dataMixture, int roundNumPoints)
        {
            // Fixed-point format, e.g. roundNumPoints 3 turns 0.12345 into "0.123" in the current
            // thread culture.
            var format = $"F{roundNumPoints}";
            var provider = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (dataConcentration == null)
            {
                DataRConcentration = null;
                DataRConcentrationmax = null;
                DataRConcentrationAnalysisResult = null;
            }
            else
            {
                // Deferred queries: the chart arrays are rebuilt on each enumeration from
                // dataConcentration.
                DataRConcentration = dataConcentration.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
                DataRConcentrationmax = dataConcentration.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Third });
                // Only points where the value exceeds its maximum (Second > Third) produce a
                // message. The third format argument is always the literal "0". The timestamp uses
                // DateTime.ToString, which follows the current culture.
                DataRConcentrationAnalysisResult = dataConcentration.Where(x => x.Second > x.Third).Select(x => string.Format(Resources.Resources.AnalyzesShewhartCriterion1Message, x.First.ToString(), x.Second.ToString(format, provider), "0", x.Third.ToString(format, provider)));
            }
            // The two series are handled independently, so one can be null while the other is
            // filled.
            if (dataMixture == null)
            {
                DataRMixture = null;
                DataRMixturemax = null;
                DataRMixtureAnalysisResult = null;
            }
            else
            {
                DataRMixture = dataMixture.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
                DataRMixturemax = dataMixture.Select(x => new[] { WebConsole.Global.SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Third });
                DataRMixtureAnalysisResult = dataMixture.Where(x => x.Second > x.Third).Select(x => string.Format(Resources.Resources.AnalyzesShewhartCriterion1Message, x.First.ToString(), x.Second.ToString(format, provider), "0", x.Third.ToString(format, provider)));
            }
        }
    }
}
