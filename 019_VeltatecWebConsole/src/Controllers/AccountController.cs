/*
 * Handles sign-in and sign-out with forms authentication and lets administrators list, create,
 * edit, delete and reset the passwords of console users. At login, the user's stored password hash
 * is checked, then the cookie's ticket is rebuilt so its user data holds the user's role string.
 * Actions marked with the admin role are limited to that role. Changes to users go through
 * DbService.User, and the outcome is reported by a flash message before redirecting to the list.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using MvcFlash.Core.Extensions;
using NPoco;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Microsoft.AspNet.Identity;
using Veltatec.WebConsole.Models.ViewModels;

namespace Veltatec.WebConsole.Controllers
{
    /// <summary>
    /// Log in and out (forms authentication; the ticket carries the user's roles from the user
    /// table) and the administration of the users.
    /// </summary>
    public class AccountController : BaseController
    {
        public AccountController(IDbService dbService) : base(dbService) { }

        /// <summary>
        /// The return URL is kept in ViewBag so the posted form can send it back.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View(new LoginViewModel());
        }

        [HttpPost, AllowAnonymous, ValidateAntiForgeryToken]
        public ActionResult Login(LoginViewModel model, string returnUrl)
        {
            // An invalid form skips the lookup, so it gets the same generic error as an unknown
            // name or a wrong password.
            var user = ModelState.IsValid ? DbService.User.SelectUserByName(model.UserName) : null;
            if (user == null || !PasswordHasher.VerifyHashedPassword(user.PasswordHash, model.Password))
            {
                ModelState.AddModelError("", Resources.Resources.AccountFormLoginError);
                ViewBag.ReturnUrl = returnUrl;
                return View(model);
            }
            // GetAuthCookie produces an encrypted ticket; decrypting it and re-encrypting a copy
            // with the same fields keeps name, dates and path while putting the roles (empty when
            // null) into the ticket's user data.
            var cookie = FormsAuthentication.GetAuthCookie(user.UserName, model.RememberMe);
            var ticket = FormsAuthentication.Decrypt(cookie.Value);
            cookie.Value = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(ticket.Version, ticket.Name, ticket.IssueDate,
                ticket.Expiration, ticket.IsPersistent, user.Roles ?? "", ticket.CookiePath));
            Response.Cookies.Add(cookie);
            // Only a local return URL is followed, so a login link cannot redirect to another
            // site; any other value leads to the home page.
            return Url.IsLocalUrl(returnUrl) ? (ActionResult)Redirect(returnUrl) : RedirectToAction("Index", "Home");
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult LogOff()
        {
            FormsAuthentication.SignOut();
            return RedirectToAction("Index", "Home");
        }

        [HttpGet, Authorize(Roles = "admin")]
        public ActionResult Index(int? page)
        {
            // A missing page number means the first page.
            var users = DbService.User.SelectUsers(page ?? 1);
            // The paging fields are copied unchanged and only the items are converted, so the view
            // can page the list as before.
            return View(new Page<UserViewModel>
            {
                CurrentPage = users.CurrentPage, ItemsPerPage = users.ItemsPerPage, TotalItems = users.TotalItems,
                TotalPages = users.TotalPages, Items = users.Items.ConvertAll(UserViewModel.Init)
            });
        }

        [HttpGet, Authorize(Roles = "admin")]
        public ActionResult Register()
        {
            return View(new RegisterUserViewModel());
        }

        [HttpPost, Authorize(Roles = "admin"), ValidateAntiForgeryToken]
        public ActionResult Register(RegisterUserViewModel model)
        {
            // A taken user name is rejected with the same flash as an invalid form, and the form
            // is shown again.
            if (!ModelState.IsValid || DbService.User.SelectUserByName(model.UserName) != null)
            {
                Flash.Error(Resources.Resources.FlashingError, Resources.Resources.FlashingSettingsNotChanged);
                return View(model);
            }
            // A new random id is assigned and only the hash of the password is stored.
            DbService.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = model.UserName, Roles = model.Roles, PasswordHash = PasswordHasher.HashPassword(model.Password) });
            Flash.Success(Resources.Resources.FlashingSuccess, Resources.Resources.FlashingSettingsUpdated);
            return RedirectToAction(nameof(Index));
        }

        [HttpGet, Authorize(Roles = "admin")]
        public ActionResult Edit(Guid id)
        {
            var user = DbService.User.SelectUserById(id);
            if (user == null)
                return RedirectToAction(nameof(Index));
            return View(new EditUserViewModel { UserId = user.UserId, UserName = user.UserName, Roles = user.Roles });
        }

        [HttpPost, Authorize(Roles = "admin"), ValidateAntiForgeryToken]
        public ActionResult Edit(EditUserViewModel model)
        {
            // A missing user or an invalid form falls through to the error flash, as does a
            // refused update.
            var user = DbService.User.SelectUserById(model.UserId);
            if (user != null && ModelState.IsValid)
            {
                user.UserName = model.UserName;
                user.Roles = model.Roles;
                // Refused when it would leave no administrator.
                if (DbService.User.UpdateUser(user))
                {
                    Flash.Success(Resources.Resources.FlashingSuccess, Resources.Resources.FlashingSettingsUpdated);
                    return RedirectToAction(nameof(Index));
                }
            }
            Flash.Error(Resources.Resources.FlashingError, Resources.Resources.FlashingSettingsNotChanged);
            return View(model);
        }

        [HttpGet, Authorize(Roles = "admin")]
        public ActionResult Delete(Guid id)
        {
            // When Init yields no model, for example because the id matches no user, the action
            // returns to the list instead of showing the page.
            var model = UserViewModel.Init(DbService.User.SelectUserById(id));
            return model == null ? (ActionResult)RedirectToAction(nameof(Index)) : View(model);
        }

        [HttpPost, ActionName("Delete"), Authorize(Roles = "admin"), ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(Guid id)
        {
            // Refused for the last administrator.
            if (DbService.User.DeleteUserById(id))
                Flash.Success(Resources.Resources.FlashingSuccess, Resources.Resources.AccountFlashDeleteUserSuccess);
            else
                Flash.Error(Resources.Resources.FlashingError, Resources.Resources.FlashingSettingsNotChanged);
            return RedirectToAction(nameof(Index));
        }

        [HttpGet, Authorize(Roles = "admin")]
        public ActionResult ResetPassword(Guid id)
        {
            // No lookup happens here; an unknown id is caught on the post.
            return View(new ResetUserPasswordViewModel { UserId = id });
        }

        [HttpPost, Authorize(Roles = "admin"), ValidateAntiForgeryToken]
        public ActionResult ResetPassword(ResetUserPasswordViewModel model)
        {
            var user = DbService.User.SelectUserById(model.UserId);
            // An unknown user or an invalid form redisplays the form without a flash.
            if (user == null || !ModelState.IsValid)
                return View(model);
            user.PasswordHash = PasswordHasher.HashPassword(model.NewPassword);
            DbService.User.UpdateUser(user);
            Flash.Success(Resources.Resources.FlashingSuccess, Resources.Resources.AccountFlashChangePasswordSuccess);
            return RedirectToAction(nameof(Index));
        }

        [HttpGet]
        public ActionResult Manage()
        {
            return View(new ManageUserViewModel());
        }

        /// <summary>
        /// The signed-in user changes the own password.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Manage(ManageUserViewModel model)
        {
            // The user is found by the signed-in name, and the old password must match before the
            // new hash is stored; every failure shows the login error text.
            var user = DbService.User.SelectUserByName(User.Identity.Name);
            if (user == null || !ModelState.IsValid || !PasswordHasher.VerifyHashedPassword(user.PasswordHash, model.OldPassword))
            {
                ModelState.AddModelError("", Resources.Resources.AccountFormLoginError);
                return View(model);
            }
            user.PasswordHash = PasswordHasher.HashPassword(model.NewPassword);
            DbService.User.UpdateUser(user);
            Flash.Success(Resources.Resources.FlashingSuccess, Resources.Resources.AccountFlashChangePasswordSuccess);
            return RedirectToAction("Index", "Home");
        }
    }
}
