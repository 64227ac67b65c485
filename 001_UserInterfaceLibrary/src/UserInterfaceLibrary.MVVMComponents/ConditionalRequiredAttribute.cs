using System.ComponentModel.DataAnnotations;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// A value is required only while the bool property named by conditionPropertyName is true.
    /// </summary>
    public class ConditionalRequiredAttribute : RequiredAttribute
    {
        private readonly string m_ConditionPropertyName;

        public ConditionalRequiredAttribute(string conditionPropertyName)
        {
            m_ConditionPropertyName = conditionPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!(bool)ValidatedProperties.GetValue(validationContext.ObjectInstance, m_ConditionPropertyName) || IsValid(value))
                return ValidationResult.Success;

            return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
        }
    }
}
