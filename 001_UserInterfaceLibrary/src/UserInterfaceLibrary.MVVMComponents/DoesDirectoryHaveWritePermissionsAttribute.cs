using System;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// A file can be written in the folder. An empty value or a folder that does not exist is left to the Required and
    /// DirectoryExists rules.
    /// </summary>
    public class DoesDirectoryHaveWritePermissionsAttribute : ValidationAttribute
    {
        private readonly string m_ConditionPropertyName;

        /// <param name="conditionPropertyName">A bool property: the rule applies only while it is true (none: always).</param>
        public DoesDirectoryHaveWritePermissionsAttribute(string conditionPropertyName = null)
        {
            m_ConditionPropertyName = conditionPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var folder = value as string;
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder) || !ValidatedProperties.Applies(validationContext.ObjectInstance, m_ConditionPropertyName))
                return ValidationResult.Success;

            try
            {
                using (new FileStream(Path.Combine(folder, Path.GetRandomFileName()), FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }
                return ValidationResult.Success;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
            {
                return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
            }
        }
    }
}
