/*
 * Wraps a ComponentGroup entity for the MVC views. The constructor copies the entity's fields and
 * keeps the component and flow name lookups. Computed properties turn the flow number and the peak
 * ids into display text and dropdown lists. A FlowNumber of -1 stands for every flow, both in
 * FlowName and as the first option of FlowNumberSelectList. When SerializationMode is set, both
 * list properties return empty lists instead of building options. JsonIgnore keeps the two lookup
 * members out of JSON, so they are null after deserialization.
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
  /// <summary>
  ///   Модель группы компонентов
  /// </summary>
  public class ComponentGroupViewModel
  {
    /// <summary>
    ///   Режим сериализации  объекта
    /// </summary>
    public bool SerializationMode { get; set; }

    /// <summary>
    /// Only GroupPeaksString uses this lookup, to turn each peak id into a display name; it is not
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public ComponentNames ComponentNamesInstance;
    /// <summary>
    /// Optional: when it is null, FlowName and FlowNumberSelectList fall back to 1-based flow
    /// numbers.
    /// </summary>
    [JsonIgnore]
    public FlowNames FlowNamesInstance { get; set; }

    /// <summary>
    ///   Пики компонентов
    /// </summary>
    [Display(Name = "VmComponentGroupPeaks", ResourceType = typeof(Resources.Resources))]
    public IEnumerable<string> GroupPeaks { get; set; }

    /// <summary>
    ///   Идентификатор группы
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    ///   Имя группы
    /// </summary>
    [Required]
    [Display(Name = "VmComponentGroupName", ResourceType = typeof(Resources.Resources))]
    public string Name { get; set; }

    /// <summary>
    ///   Строковый идентификатор группы
    /// </summary>
    [Required]
    [Display(Name = "VmComponentGroupNameId", ResourceType = typeof(Resources.Resources))]
    public string NameId { get; set; }
    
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
    /// Строковое представление пиков, входящих в группу пиков
    /// </summary>
    [Display(Name = "VmComponentGroupPeaks", ResourceType = typeof(Resources.Resources))]
    public string GroupPeaksString => GroupPeaks == null ? "" : string.Join(", ", GroupPeaks.Select(x => ComponentNamesInstance.GetName(x)));
    
    /// <summary>
    ///   Список возможных потоков для детекторов
    /// </summary>
    public SelectList FlowNumberSelectList
    {
      // Without a FlowNames lookup the list holds 32 flows, each showing its 1-based number over a
      // 0-based value, for example text "2" for value "1". With the lookup, values and texts come
      // from GetList keys and names.
      get
      {
        if (SerializationMode) return new SelectList(new List<KeyValuePair<string, string>>());
        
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
        
        // The "all flows" entry has the value "-1" and is inserted at index 0, so it comes first
        // and matches the -1 case handled in FlowName.
        itemsSource.Insert(0, new SelectListItem { Text = Resources.Resources.VmTrendsFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
        return new SelectList(itemsSource, "Value", "Text");
      }
    }
 
    /// <summary>
    ///   Список пиков группы
    /// </summary>
    public MultiSelectList ComponentGroupPeaks => SerializationMode ? new MultiSelectList(new List<KeyValuePair<string, string>>()) : new MultiSelectList(ComponentNames.GetResourcesList(), "Key", "Value", GroupPeaks);

    /// <inheritdoc />
    public ComponentGroupViewModel()
    {
    }

    /// <inheritdoc />
    public ComponentGroupViewModel(ComponentGroup model, ComponentNames componentNames, FlowNames flowNames)
    {
      Id = model.Id;
      Name = model.Name;
      NameId = model.NameId;
      FlowNumber =  model.FlowNumber;
      ComponentNamesInstance = componentNames;
      FlowNamesInstance = flowNames;
      // Select is lazy, so GroupPeaks holds a query over model.ComponentGroupPeaks that runs again
      // each time it is enumerated, not a list built here.
      GroupPeaks = model.ComponentGroupPeaks.Select(x => x.NameId);
    }

    /// <inheritdoc />
    public static ComponentGroupViewModel Init(ComponentGroup model, ComponentNames componentNames, FlowNames flowNames)
    {
      // A null entity yields null instead of an exception, so callers can pass a lookup result
      // that found nothing.
      return model == null ? null : new ComponentGroupViewModel(model, componentNames, flowNames);
    }
  }
}
