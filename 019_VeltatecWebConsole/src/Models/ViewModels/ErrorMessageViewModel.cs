/*
 * Wraps a stored ErrorMessage record for display. The constructor copies its id, date, type and
 * code. The two read-only properties turn the type and code into localized text each time they are
 * read. Init is the null-tolerant entry point: it returns null instead of a view model when there
 * is no record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ErrorMessageViewModel
    {
        [Required]
        public Guid Id { get; set; }

        [Display(Name = nameof(Resources.Resources.VmErrorMessageErrorDate), ResourceType = typeof(Resources.Resources))]
        public DateTime ErrorDate { get; set; }

        [Display(Name = nameof(Resources.Resources.VmErrorMessageErrorType), ResourceType = typeof(Resources.Resources))]
        public ErrorMessageType ErrorType { get; set; }

        [Display(Name = nameof(Resources.Resources.VmErrorMessageErrorTypeName), ResourceType = typeof(Resources.Resources))]
        public string ErrorTypeName => GetErrorTypeName(ErrorType);

        [Display(Name = nameof(Resources.Resources.VmErrorMessageErrorCode), ResourceType = typeof(Resources.Resources))]
        public ushort ErrorCode { get; set; }

        [Display(Name = nameof(Resources.Resources.VmErrorMessageMessage), ResourceType = typeof(Resources.Resources))]
        public string Message => Messages.GetMessage((ushort)ErrorType, ErrorCode);

        public static string GetErrorTypeName(ErrorMessageType errorType)
        {
            switch (errorType)
            {
                case ErrorMessageType.Veltatec: 
                    return Resources.Resources.VmErrorMessageErrorTypeVeltatec;
                case ErrorMessageType.Bot: 
                    return Resources.Resources.VmErrorMessageErrorTypeBot;
                // Any value other than Veltatec or Bot, including undefined enum values, falls
                // back to the "none" text.
                default:
                    return Resources.Resources.VmErrorMessageErrorTypeNone;
            }
        }

        #region Initialization

        /// <summary>
        /// Needed for model binding; it leaves every property at its default.
        /// </summary>
        public ErrorMessageViewModel()
        {
        }

        public ErrorMessageViewModel(ErrorMessage model)
        {
            Id = model.Id;
            ErrorDate = model.ErrorDate;
            ErrorType = model.ErrorType;
            ErrorCode = model.ErrorCode;
        }

        public static ErrorMessageViewModel Init(ErrorMessage model)
        {
            return model == null ? null : new ErrorMessageViewModel(model);
        }
        #endregion
    }
}
