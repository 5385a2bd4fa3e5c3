/*
 * Declares an enum of scheduler run action kinds.
 */
using Veltatec.Calc;
using Veltatec.Analysis;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Controllers;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public enum SchedulerRunActionTypes
    {
        /// <summary>
        /// All, declared first, is the default value.
        /// </summary>
        All, Measurements, Calibrations, Verifications
    }
}
