using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The string must not be one of the strings held by the property named by listPropertyName (a null list allows
    /// every value). The error is the text of the property named by errorMessagePropertyName, or the attribute's message.
    /// </summary>
    public class VerifyUniqueStringAttribute : ValidationAttribute
    {
        private readonly string m_ListPropertyName;
        private readonly bool m_AllowEmptyStrings;
        private readonly string m_ErrorMessagePropertyName;
        private readonly bool m_IgnoreCase;

        /// <param name="allowEmptyStrings">As for RequiredAttribute: when false, an empty or blank value is left to the
        /// other rules; when true, it is checked against the list like any other.</param>
        public VerifyUniqueStringAttribute(string listPropertyName, bool allowEmptyStrings, string errorMessagePropertyName, bool ignoreCase)
        {
            m_ListPropertyName = listPropertyName;
            m_AllowEmptyStrings = allowEmptyStrings;
            m_ErrorMessagePropertyName = errorMessagePropertyName;
            m_IgnoreCase = ignoreCase;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var text = value as string;
            var taken = ValidatedProperties.GetValue(validationContext.ObjectInstance, m_ListPropertyName) as IEnumerable<string>;
            if (text == null || (!m_AllowEmptyStrings && string.IsNullOrWhiteSpace(text)) || taken == null
                || !taken.Contains(text, m_IgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal))
                return ValidationResult.Success;

            return new ValidationResult(ValidatedProperties.ErrorMessage(this, validationContext, m_ErrorMessagePropertyName));
        }
    }
}
