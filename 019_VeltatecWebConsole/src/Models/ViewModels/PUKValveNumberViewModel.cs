using System.Web.Mvc;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models.ViewModels
{
  /// <summary>
  /// Carries the valves selected for one detector flow, together with the full list of valves to
  /// choose from in the edit form.
  /// </summary>
  public class PUKValveNumberViewModel
  {
    /// <summary>
    ///   Поток детектора
    /// </summary>
    public int FlowNumber { get; set; }
    
    /// <summary>
    /// Название детектора
    /// </summary>
    public string FlowName { get; set; }

    /// <summary>
    ///   Список клапанов для того потока, который был выбран в дропдауне на главной странице
    /// </summary>
    public int[] ValveNumbers { get; set; }
    
    /// <summary>
    ///   Список всех доступных клапанов
    /// </summary>
    public MultiSelectList ValveNumbersSelectList { get; set; }
  }
}
