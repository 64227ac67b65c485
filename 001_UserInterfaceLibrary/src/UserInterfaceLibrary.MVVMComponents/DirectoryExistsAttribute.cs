using System.ComponentModel.DataAnnotations;
using System.IO;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The folder must exist (or, with mustExist false, must not yet exist). An empty value is left to the Required rules.
    /// </summary>
    public class DirectoryExistsAttribute : ValidationAttribute
    {
        private readonly bool m_MustExist;
        private readonly string m_ParentFolderPropertyName;
        private readonly string m_ErrorMessagePropertyName;
        private readonly string m_ConditionPropertyName;

        /// <param name="parentFolderPropertyName">A property holding the folder that a relative value is in (none: the working folder).</param>
        /// <param name="errorMessagePropertyName">A property holding the error text (none: the attribute's message).</param>
        /// <param name="conditionPropertyName">A bool property: the rule applies only while it is true (none: always).</param>
        public DirectoryExistsAttribute(bool mustExist, string parentFolderPropertyName = null, string errorMessagePropertyName = null, string conditionPropertyName = null)
        {
            m_MustExist = mustExist;
            m_ParentFolderPropertyName = parentFolderPropertyName;
            m_ErrorMessagePropertyName = errorMessagePropertyName;
            m_ConditionPropertyName = conditionPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            object instance = validationContext.ObjectInstance;
            var folder = value as string;
            if (string.IsNullOrWhiteSpace(folder) || !ValidatedProperties.Applies(instance, m_ConditionPropertyName))
                return ValidationResult.Success;

            if (m_ParentFolderPropertyName != null)
                folder = Path.Combine(ValidatedProperties.GetValue(instance, m_ParentFolderPropertyName) as string ?? string.Empty, folder);

            if (Directory.Exists(folder) == m_MustExist)
                return ValidationResult.Success;

            return new ValidationResult(ValidatedProperties.ErrorMessage(this, validationContext, m_ErrorMessagePropertyName));
        }
    }
}
