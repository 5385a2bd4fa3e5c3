/*
 * Login form fields. User name and password are required, the password is rendered as a password
 * input, and labels come from the localized resources.
 */
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class LoginViewModel
    {
        [Required]
        [Display(Name = "AccountUserName", ResourceType = typeof(Resources.Resources))]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "AccountPassword", ResourceType = typeof(Resources.Resources))]
        public string Password { get; set; }

        [Display(Name = "AccountRememberMe", ResourceType = typeof(Resources.Resources))]
        public bool RememberMe { get; set; }
    }
}
