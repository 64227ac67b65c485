using System;

namespace UtilitiesLib
{
    public static class ArgumentHelper
    {
        /// <summary>
        /// The argument itself, checked not to be null.
        /// </summary>
        /// <exception cref="ArgumentNullException">The argument is null.</exception>
        public static T IsNotNull<T>(T value, string parameterName)
        {
            AssertIsNotNull(value, parameterName);
            return value;
        }

        /// <exception cref="ArgumentNullException">The argument is null.</exception>
        public static void AssertIsNotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }
    }
}
