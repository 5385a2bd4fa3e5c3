/*
 * Forms for creating and editing a user account. Registration requires a name, a
 * 6-to-100-character password with a matching confirmation, and a role. Editing changes only name
 * and role for a UserId. Both offer the same two roles through a static dropdown.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class RegisterUserViewModel
    {
        [Required]
        [Display(Name = "AccountUserName", ResourceType = typeof(Resources.Resources))]
        public string UserName { get; set; }

        [Required]
        [Display(Name = "AccountPassword", ResourceType = typeof(Resources.Resources))]
        [StringLength(100, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountPasswordError", MinimumLength = 6)]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        /// <summary>
        /// Must equal Password; a mismatch reports AccountConfirmPasswordError.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(Name = "AccountConfirmPassword", ResourceType = typeof(Resources.Resources))]
        [Compare("Password", ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "AccountConfirmPasswordError")]
        public string ConfirmPassword { get; set; }

        [Required]
        [Display(Name = "AccountUserRoles", ResourceType = typeof(Resources.Resources))]
        public string Roles { get; set; }

        /// <summary>
        /// A new list is built on each access. SelectList over a string array uses each string as
        /// both value and text, so "admin" posts as "admin".
        /// </summary>
        public static System.Web.Mvc.SelectList RolesSelectList {
            get
            {
                return new System.Web.Mvc.SelectList(new string[] { "admin", "operator" });
            }
        }
    }
    
    /// <summary>
    /// Carries no password fields, so editing leaves the password to the separate reset form.
    /// </summary>
    public class EditUserViewModel
    {
        public Guid UserId { set; get; }
        
        [Required]
        [Display(Name = "AccountUserName", ResourceType = typeof(Resources.Resources))]
        public string UserName { get; set; }

        [Required]
        [Display(Name = "AccountUserRoles", ResourceType = typeof(Resources.Resources))]
        public string Roles { get; set; }

        public static System.Web.Mvc.SelectList RolesSelectList {
            get
            {
                return new System.Web.Mvc.SelectList(new string[] { "admin", "operator" });
            }
        }
    }
}
