/*
 * Turns a stored Calibration into what the calibration pages show: identity, flow, dates, flags,
 * formula and a sorted list of component coefficients. The constructor copies the model's fields
 * and takes the mixture pairs, chromatogram pairs, device text and footer from the caller, already
 * prepared. Init returns null for a null model. Flow and formula names are resolved on each read
 * through FlowNamesInstance and FormulaNames, so they follow whatever lookup is set at display
 * time.
 */
namespace Veltatec.WebConsole.Models.ViewModels
{
    #region <<Using>>

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using Veltatec.DataBase;
    using Veltatec.DataBase.Models;
    using Resources = Resources.Resources;

    #endregion

    /// <summary>
    /// Представление модели калибровки
    /// </summary>
    public class CalibrationViewModel
    {
        /// <summary>
        /// Lookup used by FlowName; it is null after the parameterless constructor.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }

        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// CalibrationType
        /// </summary>
        public CalibrationType CalibrationType { get; set; }

        /// <summary>
        /// Номер потока
        /// </summary>
        [Display(Name = "VmCalibrationFlowNumber", ResourceType = typeof(Resources))]
        public int FlowNumber { get; set; }
        
        /// <summary>
        /// Uses the configured flow name when there is one, otherwise the one-based number:
        /// FlowNumber 0 gives '1'.
        /// </summary>
        public string FlowName
        {
            get
            {
                var name = FlowNamesInstance?.GetName(FlowNumber);
                if (name == null)
                {
                    name = (FlowNumber + 1).ToString(Resources.Culture);
                }
                return name;
            }
        }

        /// <summary>
        /// Дата создания
        /// </summary>
        [Display(Name = "VmCalibrationCreated", ResourceType = typeof(Resources))]
        public DateTime Created { get; set; }

        /// <summary>
        /// Пара: идентификатор в название смеси калибровки
        /// </summary>
        [Display(Name = "VmCalibrationCalibrationMixtureName", ResourceType = typeof(Resources))]
        public List<Pair<Guid, string>> CalibrationMixtures { get; set; }

        /// <summary>
        /// Годный
        /// </summary>
        [Display(Name = "VmCalibrationIsOk", ResourceType = typeof(Resources))]
        public bool IsOk { get; set; }

        /// <summary>
        /// Первоначальная настройка
        /// </summary>
        [Display(Name = "VmCalibrationIsInitial", ResourceType = typeof(Resources))]
        public bool IsInitial { get; set; }

        /// <summary>
        /// Copied unchanged from the model by the constructor and shown with its resource label.
        /// </summary>
        [Display(Name = "VmCalibrationAtmospherePressure", ResourceType = typeof(Resources))]
        public float AtmospherePressure { get; set; }

        /// <summary>
        /// Прибор
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Заключение
        /// </summary>
        public string Footer { get; set; }

        /// <summary>
        /// Формула преобразования
        /// </summary>
        public CalibrationFormula Formula { get; set; }

        /// <summary>
        /// Формула преобразования
        /// </summary>
        [Display(Name = "VmCalibrationFormula", ResourceType = typeof(Resources))]
        public string FormulaName
        {
            // Computed on every read from Formula, so changing Formula changes the shown name.
            get => FormulaNames.GetFormulaName(Formula);
        }

        /// <summary>
        /// Активность
        /// </summary>
        [Display(Name = "VmCalibrationIsActive", ResourceType = typeof(Resources))]
        public bool IsActive { get; set; }

        /// <summary>
        /// IsFactory
        /// </summary>
        public bool IsFactory { get; set; }

        /// <summary>
        /// IsControlFailed
        /// </summary>
        public bool IsControlFailed { get; set; }

        /// <summary>
        /// Пары: хроматограммы, название смеси калибровки 
        /// </summary>
        [Display(Name = "VmCalibrationChromatogram", ResourceType = typeof(Resources))]
        public List<Pair<ChromatogramViewModel, string>> Chromatograms { get; set; }

        /// <summary>
        /// Коэффициенты компонентов
        /// </summary>
        [Display(Name = "VmCalibrationCoefficients", ResourceType = typeof(Resources))]
        public List<CoefficientViewModel> Coefficients { get; set; }

        /// <summary>
        /// CalibrationViewModel
        /// </summary>
        public CalibrationViewModel()
        {
            // Used for model binding; both pair lists start empty, while Coefficients stays null
            // until it is assigned.
            Chromatograms = new List<Pair<ChromatogramViewModel, string>>();
            CalibrationMixtures = new List<Pair<Guid, string>>();
        }

        /// <summary>
        /// CalibrationViewModel
        /// </summary>
        /// <param name="model"></param>
        /// <param name="mixtures"></param>
        /// <param name="chromatograms"></param>
        /// <param name="componentNames"></param>
        public CalibrationViewModel(Calibration model, List<Pair<Guid, string>> mixtures, List<Pair<ChromatogramViewModel, string>> chromatograms, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            Id = model.Id;
            FlowNumber = model.FlowNumber;
            Created = model.Created;
            IsOk = model.IsOk;
            IsInitial = model.IsInitial;
            // The chromatogram and mixture lists are stored as passed, not rebuilt, so the
            // caller's list and this property refer to the same object.
            Chromatograms = chromatograms;
            // Coefficients are ordered by component name, then by their LowerRange value; an entry
            // without that key sorts as double.MinValue, which puts it first within its name.
            // Example: entries for one name with LowerRange 5, none and 0 come out as none, 0, 5.
            Coefficients = model.Coefficients
                .Select(x => new CoefficientViewModel(x, componentNames))
                .OrderBy(x => x.Name).ThenBy(x => x.Values.ContainsKey("LowerRange") ? x.Values["LowerRange"] : double.MinValue).ToList();
            CalibrationMixtures = mixtures;
            AtmospherePressure = model.AtmospherePressure;
            // IsFactory is not copied here and stays false unless it is set afterwards.
            CalibrationType = model.CalibrationType;
            Formula = model.Formula;
            IsActive = model.IsActive;
            IsControlFailed = model.IsControlFailed;
            // Device and footer default to empty strings when the caller leaves them out.
            Device = device;
            Footer = footer;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Преобразование модели в модель отображения
        /// </summary>
        /// <param name="model">Модель</param>
        /// <param name="mixtures">Смеси</param>
        /// <param name="chromatograms">Хроматограммы</param>
        /// <returns>Модель отображения</returns>
        public static CalibrationViewModel Init(Calibration model, List<Pair<Guid, string>> mixtures, List<Pair<ChromatogramViewModel, string>> chromatograms, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            // Returns null for a null model rather than letting the constructor throw.
            if (model == null) return null;
            return new CalibrationViewModel(model, mixtures, chromatograms, componentNames, flowNames, device, footer);
        }
    }
}
