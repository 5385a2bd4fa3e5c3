/*
 * Holds a list of component transformation view models as a single object.
 */
using System.Collections.Generic;

namespace Veltatec.WebConsole.Models.ViewModels {

    public class ComponentTransformationsViewModel {

        public List<ComponentTransformationViewModel> ComponentTransformations { get; set; }

    }
}
