using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The text must be usable as a Windows folder path: no control characters, none of &lt; &gt; " | ? *, and a colon
    /// only after a drive letter. An empty value is left to the Required rules.
    /// </summary>
    public class IsValidFolderNameAttribute : ValidationAttribute
    {
        private static readonly char[] s_InvalidCharacters = { '<', '>', '"', '|', '?', '*' };
        private readonly string m_ConditionPropertyName;

        /// <param name="conditionPropertyName">A bool property: the rule applies only while it is true (none: always).</param>
        public IsValidFolderNameAttribute(string conditionPropertyName = null)
        {
            m_ConditionPropertyName = conditionPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!ValidatedProperties.Applies(validationContext.ObjectInstance, m_ConditionPropertyName) || IsValid(value))
                return ValidationResult.Success;

            return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
        }

        public override bool IsValid(object value)
        {
            var folder = value as string;
            if (string.IsNullOrEmpty(folder))
                return true;

            for (int i = 0; i < folder.Length; i++)
            {
                char c = folder[i];
                if (char.IsControl(c) || s_InvalidCharacters.Contains(c) || (c == ':' && (i != 1 || !char.IsLetter(folder[0]))))
                    return false;
            }
            return true;
        }
    }
}
