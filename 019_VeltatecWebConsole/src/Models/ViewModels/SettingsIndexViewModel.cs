/*
 * Pairs the calculation options and startup options view models in one object.
 */
namespace Veltatec.WebConsole.Models.ViewModels {

    public class SettingsIndexViewModel {

        public CalcViewModel CalcOptions { get; set; }

        public StartupViewModel StartupOptions { get; set; }

    }
}
