/*
 * Turns a stored Control result into what the control pages show: flow, mixture, pass flag,
 * pressure, the two chromatogram ids and the per-component concentrations sorted by name. The
 * constructor copies the model's fields and takes the mixture name, device text and footer from
 * the caller. Init returns null for a null model. The chromatogram objects are never built here:
 * both constructors set them to null, and only ChromatogramId1 and ChromatogramId2 are filled from
 * the model.
 */
namespace Veltatec.WebConsole.Models.ViewModels
{
    #region <<Using>>

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using Veltatec.DataBase.Models;
    using Resources = Resources.Resources;

    #endregion

    /// <summary>
    /// Представление модели контроля
    /// </summary>
    public class ControlViewModel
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
        /// Номер потока
        /// </summary>
        [Display(Name = "VmControlFlowNumber", ResourceType = typeof(Resources))]
        public int FlowNumber { get; set; }

        /// <summary>
        /// Falls back to the one-based flow number when no name lookup is set or the lookup has no
        /// name for it: FlowNumber 2 gives '3'.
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
        [Display(Name = "VmControlCreated", ResourceType = typeof(Resources))]
        public DateTime Created { get; set; }

        /// <summary>
        /// Идентификатор смеси контроля
        /// </summary>
        [Display(Name = "VmControlControlMixtureId", ResourceType = typeof(Resources))]
        public Guid MixtureId { get; set; }

        /// <summary>
        /// Название смеси контроля
        /// </summary>
        [Display(Name = "VmControlControlMixtureName", ResourceType = typeof(Resources))]
        public string MixtureName { get; set; }

        /// <summary>
        /// Годный
        /// </summary>
        [Display(Name = "VmControlIsOk", ResourceType = typeof(Resources))]
        public bool IsOk { get; set; }

        /// <summary>
        /// Атмосферное давление
        /// </summary>
        [Display(Name = "VmControlAtmospherePressure", ResourceType = typeof(Resources))]
        public float AtmospherePressure { get; set; }

        /// <summary>
        /// Идентификатор хроматограммы первого детектора
        /// </summary>
        public Guid ChromatogramId1 { get; set; }

        /// <summary>
        /// Идентификатор хроматограммы второго детектора
        /// </summary>
        public Guid ChromatogramId2 { get; set; }

        /// <summary>
        /// Прибор
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Заключение
        /// </summary>
        public string Footer { get; set; }

        /// <summary>
        /// Хроматограмма первого детектора
        /// </summary>
        [Display(Name = "VmControlChromatogram1", ResourceType = typeof(Resources))]
        public ChromatogramViewModel Chromatogram1 { get; set; }

        /// <summary>
        /// Хроматограмма второго детектора
        /// </summary>
        [Display(Name = "VmControlChromatogram2", ResourceType = typeof(Resources))]
        public ChromatogramViewModel Chromatogram2 { get; set; }

        /// <summary>
        /// Концентрации контроля
        /// </summary>
        [Display(Name = "VmControlConcentrations", ResourceType = typeof(Resources))]
        public List<ControlConcentrationViewModel> ControlConcentrations { get; set; }

        /// <summary>
        /// ControlViewModel
        /// </summary>
        public ControlViewModel()
        {
            // The chromatogram objects start out null and are filled only through their setters.
            Chromatogram1 = null;
            Chromatogram2 = null;
        }

        /// <summary>
        /// ControlViewModel
        /// </summary>
        /// <param name="model"></param>
        /// <param name="componentNames"></param>
        public ControlViewModel(Control model, ComponentNames componentNames, FlowNames flowNames,
            string mixtureName = "", string device = "", string footer = "")
        {
            Id = model.Id;
            FlowNumber = model.FlowNumber;
            Created = model.Created;
            IsOk = model.IsOk;
            ChromatogramId1 = model.ChromatogramId1;
            ChromatogramId2 = model.ChromatogramId2;

            // Concentrations are ordered by component name only; entries with equal names keep the
            // model's order, since OrderBy is stable.
            ControlConcentrations = model.ControlConcentrations
                .Select(x => new ControlConcentrationViewModel(x, componentNames))
                .OrderBy(x => x.Name).ToList();

            Chromatogram1 = null;
            Chromatogram2 = null;

            // The mixture name comes from the caller, not from the model, and is empty when
            // omitted.
            MixtureId = model.MixtureId;
            MixtureName = mixtureName;
            AtmospherePressure = model.AtmospherePressure;
            Device = device;
            Footer = footer;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Преобразование модели в модель отображения
        /// </summary>
        /// <param name="model">Модель</param>
        /// <returns>Модель отображения</returns>
        public static ControlViewModel Init(Control model, ComponentNames componentNames, FlowNames flowNames,
            string mixtureName = "", string device = "", string footer = "")
        {
            // Returns null for a null model rather than letting the constructor throw.
            if (model == null) return null;
            return new ControlViewModel(model, componentNames, flowNames, mixtureName, device, footer);
        }
    }
}
