/*
 * Carries a single required error code, labelled from resources, for a send-error form.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class SendErrorViewModel
    {
        [Required]
        [Display(Name = "VmSendErrorCode", ResourceType = typeof(Resources.Resources))]
        public int ErrorCode { get; set; }
    }
}
