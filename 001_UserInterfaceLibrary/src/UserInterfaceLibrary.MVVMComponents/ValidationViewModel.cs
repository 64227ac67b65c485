using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// A view model that checks its properties against their validation attributes (declared on the property or added
    /// with AddDynamicValidationAttribute) and gives the errors to the views through INotifyDataErrorInfo.
    /// </summary>
    public abstract class ValidationViewModel : ViewModel, INotifyDataErrorInfo
    {
        // The errors shown to the user, by property.
        private readonly Dictionary<string, List<CustomErrorType>> m_Errors = new Dictionary<string, List<CustomErrorType>>();

        // The properties found invalid by ValidateModelSilently and not validated since: they stop saving but show no error.
        private readonly HashSet<string> m_SilentlyInvalidProperties = new HashSet<string>();

        private readonly Dictionary<string, List<ValidationAttribute>> m_DynamicAttributes = new Dictionary<string, List<ValidationAttribute>>();

        protected ValidationViewModel(bool validate) : base(validate)
        {
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => m_Errors.Count > 0;

        /// <summary>
        /// The errors shown for the property, as a List of CustomErrorType (empty when it has none).
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && m_Errors.TryGetValue(propertyName, out List<CustomErrorType> errors) ? errors : new List<CustomErrorType>();
        }

        /// <summary>
        /// True when no property is known to be invalid, shown or not.
        /// </summary>
        public bool CanSave()
        {
            return !HasErrors && m_SilentlyInvalidProperties.Count == 0;
        }

        /// <summary>
        /// Checks the value of the property against its attributes and shows the errors found.
        /// </summary>
        protected void ValidateProperty(object value, string propertyName)
        {
            m_SilentlyInvalidProperties.Remove(propertyName);
            SetErrors(propertyName, FindErrors(value, propertyName));
        }

        /// <summary>
        /// Checks every property that has validation attributes and shows the errors found.
        /// </summary>
        protected void ValidateModel()
        {
            m_SilentlyInvalidProperties.Clear();
            foreach (string propertyName in ValidatedPropertyNames())
            {
                SetErrors(propertyName, FindErrors(ValidatedProperties.GetValue(this, propertyName), propertyName));
            }
        }

        /// <summary>
        /// Checks every property that has validation attributes without showing the errors (e.g. an empty form as it opens):
        /// CanSave is false until the invalid ones have been validated again.
        /// </summary>
        protected void ValidateModelSilently()
        {
            m_SilentlyInvalidProperties.Clear();
            foreach (string propertyName in ValidatedPropertyNames())
            {
                if (FindErrors(ValidatedProperties.GetValue(this, propertyName), propertyName).Count > 0)
                    m_SilentlyInvalidProperties.Add(propertyName);
            }
        }

        /// <summary>
        /// Adds a rule to the property for this instance only (e.g. a list of names already taken).
        /// </summary>
        protected void AddDynamicValidationAttribute(string propertyName, ValidationAttribute attribute)
        {
            if (!m_DynamicAttributes.TryGetValue(propertyName, out List<ValidationAttribute> attributes))
            {
                attributes = new List<ValidationAttribute>();
                m_DynamicAttributes.Add(propertyName, attributes);
            }
            attributes.Add(attribute);
        }

        protected void AddDynamicValidationAttribute(string propertyName, IEnumerable<ValidationAttribute> attributes)
        {
            foreach (ValidationAttribute attribute in attributes)
            {
                AddDynamicValidationAttribute(propertyName, attribute);
            }
        }

        private List<CustomErrorType> FindErrors(object value, string propertyName)
        {
            IEnumerable<ValidationAttribute> attributes = ValidatedProperties.Find(GetType(), propertyName)?.GetCustomAttributes<ValidationAttribute>(true) ?? Enumerable.Empty<ValidationAttribute>();
            if (m_DynamicAttributes.TryGetValue(propertyName, out List<ValidationAttribute> dynamicAttributes))
                attributes = attributes.Concat(dynamicAttributes);

            // A failed Required rule (ConditionalRequired among them) is the only error given; else every failed rule is.
            var results = new List<ValidationResult>();
            Validator.TryValidateValue(value, new ValidationContext(this) { MemberName = propertyName }, results, attributes);
            return results.Select(result => new CustomErrorType(result.ErrorMessage)).ToList();
        }

        private IEnumerable<string> ValidatedPropertyNames()
        {
            return ValidatedProperties.All(GetType())
                .Where(property => property.IsDefined(typeof(ValidationAttribute), true))
                .Select(property => property.Name)
                .Concat(m_DynamicAttributes.Keys)
                .Distinct()
                .ToList();
        }

        private void SetErrors(string propertyName, List<CustomErrorType> errors)
        {
            if (errors.Count > 0)
                m_Errors[propertyName] = errors;
            else
                m_Errors.Remove(propertyName);

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            notifyPropertyChanged(nameof(HasErrors));
        }
    }

    /// <summary>
    /// Finds the properties of a view model by name, public or not, along its base classes; the validation attributes
    /// read the other properties they name through it.
    /// </summary>
    internal static class ValidatedProperties
    {
        private const BindingFlags s_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<PropertyInfo> All(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(s_Flags))
                    yield return property;
            }
        }

        internal static PropertyInfo Find(Type type, string propertyName)
        {
            return All(type).FirstOrDefault(property => property.Name == propertyName && property.GetIndexParameters().Length == 0);
        }

        internal static object GetValue(object instance, string propertyName)
        {
            PropertyInfo property = Find(instance.GetType(), propertyName)
                ?? throw new InvalidOperationException(instance.GetType().Name + " has no property " + propertyName + ".");
            return property.GetValue(instance);
        }

        /// <summary>
        /// Whether a rule applies: while the bool property named by conditionPropertyName is true, or always when none is named.
        /// </summary>
        internal static bool Applies(object instance, string conditionPropertyName)
        {
            return conditionPropertyName == null || (bool)GetValue(instance, conditionPropertyName);
        }

        /// <summary>
        /// The text of the property named by messagePropertyName when it has one, else the attribute's own message.
        /// </summary>
        internal static string ErrorMessage(ValidationAttribute attribute, ValidationContext context, string messagePropertyName)
        {
            string message = messagePropertyName == null ? null : GetValue(context.ObjectInstance, messagePropertyName) as string;
            return string.IsNullOrEmpty(message) ? attribute.FormatErrorMessage(context.DisplayName) : message;
        }
    }
}
