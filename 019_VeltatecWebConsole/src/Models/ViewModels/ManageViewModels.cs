/*
 * Small form models for account management. They cover a hidden action with a read-only message,
 * external-login confirmation, a self-service password change and an administrative password
 * reset. Both password forms require a new password of 6 to 100 characters. In both, the
 * confirmation must equal it, and the error texts come from the localized resources.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using CompareAttribute = System.ComponentModel.DataAnnotations.CompareAttribute;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    /// Carries an action name that is rendered as a hidden field, together with a read-only message
    /// to show beside it.
    /// </summary>
    public class ButtonActionViewModel
    {
        [HiddenInput(DisplayValue = false)]
        public String Action { set; get; }
        
        [ReadOnly(true)]
        public String Message { set; get; }
        
        /// <summary>
        /// Parameterless constructor lets the MVC model binder create the object from a post.
        /// </summary>
        public ButtonActionViewModel()
        {
        }

        /// <summary>
        /// The message defaults to an empty string, so a caller can pass only the action.
        /// </summary>
        public ButtonActionViewModel(String action, String message = "")
        {
            Action = action;
            Message = message;
        }
    }
    
    public class ExternalLoginConfirmationViewModel
    {
        [Required]
        [Display(Name = "AccountUserName", ResourceType = typeof(Resources.Resources))]
        public String UserName { set; get; }
    }

    public class ManageUserViewModel
    {
        [Required]
        [Display(Name = "AccountCurrentPassword", ResourceType = typeof(Resources.Resources))]
        [DataType(DataType.Password)]
        public String OldPassword { set; get; }

        /// <summary>
        /// StringLength with MinimumLength 6 accepts lengths 6 through 100; "abc12" fails with the
        /// AccountPasswordError text.
        /// </summary>
        [Required]
        [Display(Name = "AccountNewPassword", ResourceType = typeof(Resources.Resources))]
        [StringLength(100, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountPasswordError", MinimumLength = 6)]
        [DataType(DataType.Password)]
        public String NewPassword { set; get; }

        /// <summary>
        /// Not marked Required; the Compare attribute ties it to NewPassword and reports
        /// AccountNewPasswordError on a mismatch.
        /// </summary>
        [Display(Name = "AccountConfirmNewPassword", ResourceType = typeof(Resources.Resources))]
        [DataType(DataType.Password)]
        [Compare("NewPassword", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountNewPasswordError")]
        public String ConfirmPassword { set; get; }
    }
    
    /// <summary>
    /// Unlike ManageUserViewModel, it asks for no current password; UserId identifies whose
    /// password is set.
    /// </summary>
    public class ResetUserPasswordViewModel
    {
        public Guid UserId { set; get; }
        
        [Required]
        [Display(Name = "AccountNewPassword", ResourceType = typeof(Resources.Resources))]
        [StringLength(100, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountPasswordError", MinimumLength = 6)]
        [DataType(DataType.Password)]
        public String NewPassword { set; get; }

        [Display(Name = "AccountConfirmNewPassword", ResourceType = typeof(Resources.Resources))]
        [DataType(DataType.Password)]
        [Compare("NewPassword", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountNewPasswordError")]
        public String ConfirmPassword { set; get; }
    }
}
