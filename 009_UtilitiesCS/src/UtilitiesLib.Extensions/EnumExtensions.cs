using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using Utilities.Attributes;

namespace UtilitiesLib.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's text in the current UI language: the resource named by its [TranslatableDescription] key, in the
        /// resource file that the enumeration's [ResourceLocation] names; a member without them gives its [Description] or its name.
        /// </summary>
        public static string TranslatedDescription(this Enum value)
        {
            var type = value.GetType();
            var member = type.GetField(value.ToString());
            var key = member?.GetCustomAttribute<TranslatableDescriptionAttribute>()?.Key;
            var location = type.GetCustomAttribute<ResourceLocationAttribute>()?.ResourceLocation;
            if (key == null || location == null)
                return value.Description();

            return new ResourceManager(location, type.Assembly).GetString(key) ?? key;
        }

        /// <summary>
        /// Sets <paramref name="value"/> to the member of <typeparamref name="T"/> whose translated description is the text;
        /// an unknown text leaves it as it was.
        /// </summary>
        public static bool EnumValueFromTranslatedDescription<T>(this string description, ref T value) where T : struct, Enum
        {
            foreach (T member in Enum.GetValues(typeof(T)))
            {
                if (member.TranslatedDescription() == description)
                {
                    value = member;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The member's [Description], or its name.
        /// </summary>
        public static string Description(this Enum value)
        {
            var member = value.GetType().GetField(value.ToString());
            return member?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
