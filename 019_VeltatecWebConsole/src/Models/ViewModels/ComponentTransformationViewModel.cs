/*
 * Wraps a ComponentTransformation entity for the MVC views. The constructor copies the entity's
 * fields. For each external parameter in the entity's binding map, it builds a labelled sensor
 * dropdown and a posted-value entry under the same key. Computed properties turn the formula enum
 * into a resource-based display name and image name, the flow number into text, and the peak ids
 * into names and a multi-select list. With SerializationMode set, both list properties return
 * empty lists. The name lookups are left out of JSON, so they are null after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
  /// <inheritdoc />
  public class ComponentTransformationViewModel
  {
    /// <summary>
    ///   Режим сериализации  объекта
    /// </summary>
    public bool SerializationMode { get; set; }

    /// <summary>
    /// Json.NET ignores both lookups. NameIdsString calls ComponentNamesInstance directly.
    /// ComponentTransformationPeaks and the flow members fall back to static resources or plain
    /// numbers when the lookups are null.
    /// </summary>
    [JsonIgnore]
    public ComponentNames ComponentNamesInstance { get; set; }
    
    [JsonIgnore]
    public FlowNames FlowNamesInstance { get; set; }
   
    /// <summary>
    ///   Пики компонента
    /// </summary>
    [Display(Name = "VmComponentTransformationPeaks", ResourceType = typeof(Resources.Resources))]
    public IEnumerable<string> NameIds { get; set; }

    /// <summary>
    ///   Id
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Дата создания формулы трансформации
    /// </summary>
    [Display(Name = "VmComponentTransformationCreated", ResourceType = typeof(Resources.Resources))]
    public DateTime Created { get; set; }

    /// <summary>
    ///   Трансформационная формула
    /// </summary>
    [Required]
    [Display(Name = "VmCalcComponentTransformationFormula", ResourceType = typeof(Resources.Resources))]
    public TransformationFormula TransformationFormula { get; set; }

    /// <summary>
    ///   Поток детектора
    /// </summary>
    [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
    public int FlowNumber { get; set; }
    
    /// <summary>
    /// Название детектора
    /// </summary>
    [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
    public string FlowName => FlowNumber == -1 ? Resources.Resources.VmTrendsFlowNumberAll : (FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture));
      /// <summary>
    ///   Название трансформационной формулы
    /// </summary>
    [Display(Name = "VmComponentTransformationName", ResourceType = typeof(Resources.Resources))]
    public string Name => GetTransformationFormulaName(TransformationFormula.ToString());

    /// <summary>
    ///   Активность формулы трансформации
    /// </summary>
    [Display(Name = "VmComponentTransformationIsActive", ResourceType = typeof(Resources.Resources))]
    public bool IsActive { get; set; }

    /// <summary>
    ///   Имя изображения для формулы трансформации.
    /// </summary>
    public string ImageName => Resources.Resources.ResourceManager.GetString($"ComponentTransformation{TransformationFormula.ToString()}Image", Resources.Resources.Culture) ?? "Empty.png";

    /// <summary>
    ///   Пики, участвующие в трансформации.
    /// </summary>
    [Display(Name = "VmComponentTransformationPeaks", ResourceType = typeof(Resources.Resources))]
    public string NameIdsString => string.Join(", ", NameIds.Select(x => ComponentNamesInstance.GetName(x)));

    /// <summary>
    ///   Список внешних параметров расчёта и их названий.
    /// </summary>
    /// <remarks>В качестве ключа используется строка в виде '@_N_', где N - индекс параметра.</remarks>
    public Dictionary<string, Tuple<string, SelectList>> ParameterBindingSelectLists { get; set; }

    /// <summary>
    ///   Настройки параметров свзили с датчиками.
    /// </summary>
    /// <remarks>Используется для связывания элементов выпадающих списков и формирует запрос.</remarks>
    public Dictionary<string, Guid> SelectedParameterBindings { get; set; }

    /// <summary>
    ///   Привязка внешних параметров к датчикам.
    /// </summary>
    /// <remarks>В качестве ключа используется строка в виде '@_N_', где N - индекс параметра.</remarks>
    public Dictionary<string, Guid> CurrentParametersBinding { get; set; }

    /// <summary>
    ///   Список возможных потоков для детекторов
    /// </summary>
    public SelectList FlowNumberSelectList
    {
      get
      {
        if (SerializationMode) return new SelectList(new List<KeyValuePair<string, string>>());
        
        // Without FlowNames this falls back to 32 flows with values 0 to 31, shown as 1 to 32.
        var itemsSource =
          FlowNamesInstance != null ? FlowNamesInstance.
            GetList().
            Select(x => new SelectListItem
            {
              Text = x.Value,
              Value = x.Key.ToString(Resources.Resources.Culture)
            }).ToList() :
            Enumerable.Range(0, 32).
            Select(x => new SelectListItem
            {
              Text = (x + 1).ToString(Resources.Resources.Culture),
              Value = x.ToString(Resources.Resources.Culture)
            }).ToList();
        
        // The "all flows" option with value "-1" goes first, matching the -1 branch of FlowName.
        itemsSource.Insert(0, new SelectListItem { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
        return new SelectList(itemsSource, "Value", "Text");
      }
    }
 
    /// <summary>
    ///   Список пиков для формулы трансформации.
    /// </summary>
    public MultiSelectList ComponentTransformationPeaks
    {
      get
      {
        if (SerializationMode) return new MultiSelectList(new List<KeyValuePair<string, string>>());
        // The instance name list is used when ComponentNames was supplied; otherwise the static
        // resource list is used. NameIds supplies the keys shown as preselected.
        return new MultiSelectList(ComponentNamesInstance?.GetList() ?? ComponentNames.GetResourcesList(), "Key", "Value", NameIds);
      }
    }

    /// <summary>
    /// Looks up "VmTransformationFormulaName" followed by the enum member name in the resources for
    /// the current culture. When no such resource exists, it returns the member name itself.
    /// </summary>
    private static string GetTransformationFormulaName(string formula)
    {
      return Resources.Resources.ResourceManager.GetString($"VmTransformationFormulaName{formula}", Resources.Resources.Culture) ?? formula;
    }

    /// <summary>
    ///   Список трансформационных формул
    /// </summary>
    public static SelectList TransformationFormulaSelectList => new SelectList(typeof(TransformationFormula).
      GetEnumNames().
      Where(x => x != "None" && x != "MolarFractionToVolPPMAGCC").
      Select(x => new SelectListItem { Text = GetTransformationFormulaName(x), Value = x }).ToList(), "Value", "Text");

    /// <inheritdoc />
    public ComponentTransformationViewModel()
    {
      // These two dictionaries are created so they are never null on a parameterless instance;
      // CurrentParametersBinding stays null in that case.
      ParameterBindingSelectLists = new Dictionary<string, Tuple<string, SelectList>>();
      SelectedParameterBindings = new Dictionary<string, Guid>();
    }

    /// <inheritdoc />
    public ComponentTransformationViewModel(ComponentTransformation model, List<Sensor> externalParameterSources, ComponentNames componentNames, FlowNames flowNames)
    {
      // The model, model.ParametersBinding and externalParameterSources must be non-null, because
      // the loop below enumerates the last two.
      Id = model.Id;
      ComponentNamesInstance = componentNames;
      FlowNamesInstance = flowNames;
      NameIds = model.NameIds;
      TransformationFormula = model.TransformationFormula;
      CurrentParametersBinding = model.ParametersBinding;
      IsActive = model.IsActive;
      FlowNumber = model.FlowNumber;
      Created = model.Created;

      ParameterBindingSelectLists = new Dictionary<string, Tuple<string, SelectList>>();
      SelectedParameterBindings = new Dictionary<string, Guid>();
      // CurrentParametersBinding is a dictionary, so its keys are unique and the Add calls below
      // cannot collide. An empty binding leaves both dictionaries empty.
      foreach (var param in CurrentParametersBinding)
      {
        // One option is built per sensor, with the sensor Id as the value; it is marked selected
        // when that Id equals the sensor Id bound to this parameter.
        var items = externalParameterSources.Select(
          x => new SelectListItem
          {
            Text = x.Name,
            Value = x.Id.ToString(),
            Selected = x.Id == param.Value
          }).ToList();

        // The empty-source option carries Guid.Empty and is selected when the parameter is
        // unbound. Inserting it at index 0 puts it at the top of every dropdown.
        items.Insert(0, new SelectListItem { Text = Resources.Resources.VmComponentTransformationEmptyExternalParameterSource, Value = Guid.Empty.ToString(), Selected = param.Value == Guid.Empty });

        var key = $"Parameter_{param.Key}";
        // The label comes from the resource named "Parameter_" plus the key, for example
        // "Parameter_@_0_" for key "@_0_". When no such resource exists, the raw key is used.
        var parameterName = Resources.Resources.ResourceManager.GetString(key, Resources.Resources.Culture) ?? param.Key;
        // Find returns the first selected option. If the bound Id matches no sensor and is not
        // Guid.Empty, no option is selected and the SelectList gets a null selected value.
        ParameterBindingSelectLists.Add(param.Key, new Tuple<string, SelectList>(parameterName,
          new SelectList(items, "Value", "Text", items.Find(x => x.Selected)?.Value)));

        // The posted-value map is seeded with the current binding under the same key as the
        // dropdown, so an untouched form still carries every existing binding.
        SelectedParameterBindings.Add(param.Key, param.Value);
      }
    }

    /// <inheritdoc />
    public static ComponentTransformationViewModel Init(ComponentTransformation model, List<Sensor> externalParameterSources, ComponentNames componentNames, FlowNames flowNames)
    {
      // A null entity yields null instead of an exception.
      return model == null ? null : new ComponentTransformationViewModel(model, externalParameterSources, componentNames, flowNames);
    }
  }
}
