using System.ComponentModel.DataAnnotations;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// The text must be a whole number. An empty value is left to the Required rules.
    /// </summary>
    public class IsIntAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            string text = value?.ToString();
            return string.IsNullOrEmpty(text) || int.TryParse(text, out _);
        }
    }
}
