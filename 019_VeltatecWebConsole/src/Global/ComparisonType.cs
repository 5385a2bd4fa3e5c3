/*
 * Declares five relational comparison kinds as an enum.
 */
using NPoco;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase;
using Veltatec.Tools;
using Veltatec.WebConsole.Models.ViewModels;

namespace Veltatec.WebConsole.Global
{
    public enum ComparisonType
    {
        /// <summary>
        /// LessThan, declared first, is the default value.
        /// </summary>
        LessThan, LessThanOrEqualTo, EqualTo, GreaterThan, GreaterThanOrEqualTo
    }
}
