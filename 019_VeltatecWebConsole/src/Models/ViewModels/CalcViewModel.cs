/*
 * Carries the calculation options of a CalcOptions record to and from the web form, with
 * data-annotation labels taken from the resource file. The main constructor copies the scalar
 * settings one to one and turns each nested collection into its own view-model list, sorted for
 * display. Init wraps that constructor and maps a null model to null. The component-name lookup
 * passed in is kept in ComponentNamesInstance, which the MainSubstance display name and drop-down
 * read later; they fall back to resource names when it is null, as after the parameterless
 * constructor used for model binding. Static select lists build the temperature choices from enum
 * names.
 */
namespace Veltatec.WebConsole.Models.ViewModels
{
    #region <<Using>>

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using Veltatec.DataBase.Models;
    using Resources = Resources.Resources;
    using System.ComponentModel.DataAnnotations;
    using Veltatec.DataBase;
    using Veltatec.Tools;

    #endregion

    /// <summary>
    /// ViewModel настроек расчета
    /// </summary>
    public class CalcViewModel
    {
        /// <summary>
        /// Name lookup shared by MainSubstanceName and MainSubstanceSelectList; when it is null,
        /// both fall back to the static resource names of ComponentNames.
        /// </summary>
        public ComponentNames ComponentNamesInstance { get; set; }

        /// <summary>
        /// IsMethaneByDifference
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsMethaneByDifference", ResourceType = typeof(Resources))]
        public bool IsMethaneByDifference { get; set; }

        /// <summary>
        /// BurnoutTemperature
        /// </summary>
        [Required]
        [Display(Name = "VmCalcBurnoutTemperature", ResourceType = typeof(Resources))]
        public BurnoutTemperature BurnoutTemperature { get; set; }

        /// <summary>
        /// MeasureTemperature
        /// </summary>
        [Required]
        [Display(Name = "VmCalcMeasureTemperature", ResourceType = typeof(Resources))]
        public MeasureTemperature MeasureTemperature { get; set; }

        /// <summary>
        /// CalculatedTime
        /// </summary>
        [Required]
        [Display(Name = "VmCalcCalculatedTime", ResourceType = typeof(Resources))]
        public TimeSpan CalculatedTime { get; set; }

        /// <summary>
        /// IsAtmospherePressure
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsAtmospherePressure", ResourceType = typeof(Resources))]
        public bool IsAtmospherePressure { get; set; }

        /// <summary>
        /// IsNormalization
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsNormalization", ResourceType = typeof(Resources))]
        public bool IsNormalization { get; set; }

        /// <summary>
        /// AssayThreshold
        /// </summary>
        [Required]
        [Range(0, 100)]
        [Display(Name = "VmCalcAssayThreshold", ResourceType = typeof(Resources))]
        public double AssayThreshold { get; set; }

        /// <summary>
        /// IsGlobalCalibration
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsGlobalCalibration", ResourceType = typeof(Resources))]
        public bool IsGlobalCalibration { get; set; }

        /// <summary>
        /// IsIgnoreMissingComponents
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsIgnoreMissingComponents", ResourceType = typeof(Resources))]
        public bool IsIgnoreMissingComponents { get; set; }

        /// <summary>
        /// IsIgnoreMeasuringRange
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsIgnoreMeasuringRange", ResourceType = typeof(Resources))]
        public bool IsIgnoreMeasuringRange { get; set; }

        /// <summary>
        /// IsUseProcessingTime
        /// </summary>
        [Required]
        [Display(Name = "VmCalcIsUseProcessingTime", ResourceType = typeof(Resources))]
        public bool IsUseProcessingTime { get; set; }

        /// <summary>
        /// Название выбранного источника времени
        /// </summary>
        public string IsUseProcessingTimeName
        {
            // Returns the localized label of the selected time source: the processing-time text
            // when IsUseProcessingTime is true, otherwise the channels-start-time text.
            get
            {
                if (IsUseProcessingTime)
                    return Resources.CalcOptionsUseProcessingTime;
                else
                    return Resources.CalcOptionsUseChannelsStartTime;
            }
        }

        /// <summary>
        /// Запасной опорный компонент
        /// </summary>
        [Display(Name = "VmCalcMainSubstance", ResourceType = typeof(Resources))]
        public string MainSubstance { get; set; }

        /// <summary>
        /// Resolves the display name in three steps: first the lookup in ComponentNamesInstance,
        /// then ComponentNames.GetResourcesName, and, if both give null, the raw MainSubstance code
        /// itself.
        /// </summary>
        public string MainSubstanceName
        {
            get
            {
                var name = ComponentNamesInstance?.GetName(MainSubstance);
                if (name == null)
                {
                    name = ComponentNames.GetResourcesName(MainSubstance) ?? MainSubstance;
                }
                return name;
            }
        }

        /// <summary>
        /// ExternalComponents
        /// </summary>
        public List<ExternalComponentViewModel> ExternalComponents { get; set; }

        /// <summary>
        /// ComponentUnitViewModels
        /// </summary>
        public List<ComponentUnitViewModel> ComponentUnits { get; set; }

        /// <summary>
        /// ComponentRangeViewModels
        /// </summary>
        public List<ComponentRangeViewModel> ComponentRanges { get; set; }

        /// <summary>
        /// ComponentTimeBiasViewModels
        /// </summary>
        public List<ComponentTimeBiasViewModel> ComponentTimeBiases { get; set; }

        /// <summary>
        /// СПРАВОЧНИК: Температура отжига детекторов
        /// </summary>
        public static SelectList BurnoutTemperatureSelectList
        {
            // The key is the enum name. The shown text drops the name's first character, turns
            // underscores into dots and appends ℃, so a name X12_5 would display as 12.5℃.
            // Enum.GetNames yields distinct names, so ToDictionary cannot hit a duplicate key.
            get => new SelectList(Enum.GetNames(typeof(BurnoutTemperature)).ToDictionary(x => x, x => x.Substring(1).Replace('_', '.') + "℃"), "Key", "Value");
        }

        /// <summary>
        /// СПРАВОЧНИК: Температура измерения детекторов
        /// </summary>
        public static SelectList MeasureTemperatureSelectList
        {
            // Same naming rule as the burnout list, applied to MeasureTemperature.
            get => new SelectList(Enum.GetNames(typeof(MeasureTemperature)).ToDictionary(x => x, x => x.Substring(1).Replace('_', '.') + "℃"), "Key", "Value");
        }

        /// <summary>
        /// СПРАВОЧНИК: Запасные опорные компоненты
        /// </summary>
        public SelectList MainSubstanceSelectList
        {
            // Starts with a 'none' item whose value is the empty string, so the user can clear the
            // reserve reference component. The rest come from ComponentNamesInstance.GetList with
            // the current MainSubstance, or from the resource list when no lookup is set; each key
            // becomes the item value and each name becomes its text.
            get => new SelectList(new List<SelectListItem>
            {
                new SelectListItem{ Text = Resources.VmCalcMainSubstanceNone, Value = ""}
            }.Concat((ComponentNamesInstance?.GetList(MainSubstance, true) ?? ComponentNames.GetResourcesList())
                .Select(x => new SelectListItem
                {
                    Text = x.Value,
                    Value = x.Key
                })
            ), "Value", "Text");
        }

        /// <summary>
        /// CalcViewModel
        /// </summary>
        public CalcViewModel()
        {
        }

        /// <summary>
        /// CalcViewModel
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sensors"></param>
        public CalcViewModel(CalcOptions model, List<Sensor> sensors, ComponentNames componentNames = null, FlowNames flowNames = null, IVeltatecInfoProvider veltatecInfo = null)
        {
            // Scalar settings are copied one to one; a null model throws here, which is why Init
            // checks for null first.
            IsMethaneByDifference = model.IsMethaneByDifference;
            BurnoutTemperature = model.BurnoutTemperature;
            MeasureTemperature = model.MeasureTemperature;
            CalculatedTime = model.CalculatedTime;
            IsAtmospherePressure = model.IsAtmospherePressure;
            IsNormalization = model.IsNormalization;
            AssayThreshold = model.AssayThreshold;
            IsGlobalCalibration = model.IsGlobalCalibration;
            IsIgnoreMissingComponents = model.IsIgnoreMissingComponents;
            IsIgnoreMeasuringRange = model.IsIgnoreMeasuringRange;
            IsUseProcessingTime = model.IsUseProcessingTime;
            MainSubstance = model.MainSubstance;

            // The sensors list is used only for external components. Lists are ordered by
            // component name, then by flow number, so the rows of one component across flows sit
            // together.
            ExternalComponents = model.ExternalComponents
                .Select(x => new ExternalComponentViewModel(x, sensors, componentNames, flowNames))
                .OrderBy(x => x.Name).ThenBy(x => x.FlowNumber).ToList();

            ComponentUnits = model.ComponentUnits
                .Select(x => new ComponentUnitViewModel(x, componentNames, flowNames))
                .OrderBy(x => x.Name).ThenBy(x => x.FlowNumber).ToList();

            ComponentRanges = model.ComponentRanges
                .Select(x => new ComponentRangeViewModel(x, componentNames, flowNames))
                .OrderBy(x => x.Name).ThenBy(x => x.FlowNumber).ToList();

            // Time biases are grouped by Method first and then by name, and they take the info
            // provider rather than flow names.
            ComponentTimeBiases = model.ComponentTimeBiases
                .Select(x => new ComponentTimeBiasViewModel(x, componentNames, veltatecInfo))
                .OrderBy(x => x.Method).ThenBy(x => x.Name).ToList();
            // Assigned after the lists are built; from here on, MainSubstanceName and
            // MainSubstanceSelectList use this lookup instead of the resource fallback.
            ComponentNamesInstance = componentNames;
        }

        /// <summary>
        /// Преобразование модели в модель отображения
        /// </summary>
        /// <param name="model">Модель</param>
        /// <returns>Модель отображения</returns>
        public static CalcViewModel Init(CalcOptions model, List<Sensor> sensors, ComponentNames componentNames = null, FlowNames flowNames = null, IVeltatecInfoProvider veltatecInfo = null)
        {
            // A null model yields a null view model instead of the exception the constructor would
            // raise.
            if (model == null) return null;
            return new CalcViewModel(model, sensors, componentNames, flowNames, veltatecInfo);
        }
    }
}
