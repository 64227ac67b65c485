using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The folder must not be one of the folders held by the property named by listPropertyName. Folders are compared
    /// as full paths, without a trailing separator and ignoring case (as Windows does); empty entries of the list are skipped.
    /// </summary>
    public class VerifyUniqueDirectoryAttribute : ValidationAttribute
    {
        private readonly string m_ListPropertyName;
        private readonly bool m_AllowEmptyStrings;

        /// <param name="allowEmptyStrings">As for RequiredAttribute: when false, an empty or blank value is left to the
        /// other rules; when true, it must not be in the list either.</param>
        public VerifyUniqueDirectoryAttribute(string listPropertyName, bool allowEmptyStrings)
        {
            m_ListPropertyName = listPropertyName;
            m_AllowEmptyStrings = allowEmptyStrings;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var folder = value as string;
            var taken = ValidatedProperties.GetValue(validationContext.ObjectInstance, m_ListPropertyName) as IEnumerable<string>;
            if (folder == null || taken == null)
                return ValidationResult.Success;

            bool duplicate = string.IsNullOrWhiteSpace(folder)
                ? m_AllowEmptyStrings && taken.Contains(folder)
                : taken.Where(other => !string.IsNullOrWhiteSpace(other)).Any(other => string.Equals(FullPath(other), FullPath(folder), StringComparison.OrdinalIgnoreCase));

            return duplicate ? new ValidationResult(FormatErrorMessage(validationContext.DisplayName)) : ValidationResult.Success;
        }

        private static string FullPath(string folder)
        {
            try
            {
                return Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                // Not a path (IsValidFolderName reports it): compare the text.
                return folder;
            }
        }
    }
}
