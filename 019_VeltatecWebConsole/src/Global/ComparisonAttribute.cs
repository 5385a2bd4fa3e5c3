/*
 * Validates a property against another property of the same model, looked up by name through
 * reflection, using the chosen comparison. The check passes when either value is missing or the
 * value cannot be compared.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Global
{
    /// <summary>
    /// Valid when the property compares to another property of the model as the type says
    /// (e.g. upper range greater than or equal to the lower one).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ComparisonAttribute : ValidationAttribute
    {
        public string OtherProperty { get; }

        public ComparisonType ComparisonType { get; }

        public ComparisonAttribute(string otherProperty, ComparisonType comparisonType)
        {
            OtherProperty = otherProperty;
            ComparisonType = comparisonType;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // An unknown property name yields null here, and the check then passes.
            var other = validationContext.ObjectType.GetProperty(OtherProperty)?.GetValue(validationContext.ObjectInstance);
            // A null or non-IComparable value passes, so whether a value is required is left to
            // other attributes.
            if (!(value is IComparable comparable) || other == null)
                return ValidationResult.Success;
            var order = comparable.CompareTo(other);
            // Any comparison type other than the four named ones is treated as greater than or
            // equal. Example: value 5, other 10, LessThan gives order -1, which is valid.
            var valid = ComparisonType == ComparisonType.LessThan ? order < 0
                : ComparisonType == ComparisonType.LessThanOrEqualTo ? order <= 0
                : ComparisonType == ComparisonType.EqualTo ? order == 0
                : ComparisonType == ComparisonType.GreaterThan ? order > 0
                : order >= 0;
            // The error is tied to this member, so it appears next to the field.
            return valid ? ValidationResult.Success : new ValidationResult(FormatErrorMessage(validationContext.DisplayName), new[] { validationContext.MemberName });
        }
    }
}
