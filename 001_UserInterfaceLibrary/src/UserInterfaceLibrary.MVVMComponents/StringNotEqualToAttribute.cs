using System.ComponentModel.DataAnnotations;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The string must differ from the value of the property named by otherPropertyName (e.g. a localised "Undefined"
    /// placeholder, which an attribute argument cannot hold); the error is the text of the property named by
    /// errorMessagePropertyName.
    /// </summary>
    public class StringNotEqualToAttribute : ValidationAttribute
    {
        private readonly string m_OtherPropertyName;
        private readonly string m_ErrorMessagePropertyName;

        public StringNotEqualToAttribute(string otherPropertyName, string errorMessagePropertyName)
        {
            m_OtherPropertyName = otherPropertyName;
            m_ErrorMessagePropertyName = errorMessagePropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value as string != ValidatedProperties.GetValue(validationContext.ObjectInstance, m_OtherPropertyName) as string)
                return ValidationResult.Success;

            return new ValidationResult(ValidatedProperties.ErrorMessage(this, validationContext, m_ErrorMessagePropertyName));
        }
    }
}
