/*
 * Read-only display of a stored user (id, name and roles), created from a User record through
 * Init, which turns a null record into null.
 */
using Veltatec.DataBase.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class UserViewModel
    {
        public Guid UserId { set; get; }

        [Display(Name = "AccountUserName", ResourceType = typeof(Resources.Resources))]
        public string UserName { get; set; }

        [Display(Name = "AccountUserRoles", ResourceType = typeof(Resources.Resources))]
        public string Roles { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so instances come only from an existing User; a
        /// null model throws here.
        /// </summary>
        public UserViewModel(User model)
        {
            UserId = model.UserId;
            UserName = model.UserName;
            Roles = model.Roles;
        }
        
        public static UserViewModel Init(User model)
        {
            if (model == null)
            {
                return null;
            }
            return new UserViewModel(model);
        }
    }
}
