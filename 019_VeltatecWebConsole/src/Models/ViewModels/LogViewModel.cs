/*
 * Carries the three log file paths of LogOptions (web, bot and Veltatec) between the options
 * record and a settings form. The parameterless constructor serves model binding, the other copies
 * the record, and Init returns null for a null record.
 */
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class LogViewModel
    {
        [Display(Name = nameof(Resources.Resources.VmLogFilePathWeb), ResourceType = typeof(Resources.Resources))]
        public string FilePathWeb { get; set; }

        [Display(Name = nameof(Resources.Resources.VmLogFilePathBot), ResourceType = typeof(Resources.Resources))]
        public string FilePathBot { get; set; }

        [Display(Name = nameof(Resources.Resources.VmLogFilePathVeltatec), ResourceType = typeof(Resources.Resources))]
        public string FilePathVeltatec { get; set; }

        #region Initialization
        public LogViewModel()
        {
        }

        /// <summary>
        /// Only the values are copied, so later edits to this object do not change the model's
        /// properties.
        /// </summary>
        public LogViewModel(LogOptions model)
        {
            FilePathWeb = model.FilePathWeb;
            FilePathBot = model.FilePathBot;
            FilePathVeltatec = model.FilePathVeltatec;
        }

        public static LogViewModel Init(LogOptions model)
        {
            return model == null ? null : new LogViewModel(model);
        }
        #endregion
    }
}
