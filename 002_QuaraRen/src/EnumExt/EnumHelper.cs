using System;
using System.ComponentModel;
using System.Reflection;
namespace QuaraRen.EnumExt
{
    /// <summary>
    /// Provides extension methods related to Enums
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Gets the Enum Attribute of the given enum using the given type.
        /// </summary>
        /// <typeparam name="T">The type of the attribute to be retrieved from the Enum</typeparam>
        /// <param name="enumVal">The enum containing the attribute</param>
        /// <returns>The attribute as an object of the specified type or null</returns>
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            // The value must match a single named member; a combined flags value or an undefined
            // number gives no member and indexing the first entry throws.
            Type type = enumVal.GetType();

            MemberInfo[] memInfo = type.GetMember(enumVal.ToString());

            // Inherited attributes are ignored, and only the first matching attribute is returned.
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(T), false);

            return (attributes.Length > 0) ? (T)attributes[0] : default(T);
        }

        /// <summary>
        /// Throws an exception if the specified value is not defined by its corresponding Enum
        /// </summary>
        /// <param name="value">The enum whose value to validate</param>
        public static void ExceptionIfNotDefined(this Enum value)
        {
            // The attribute lookup takes the runtime type of the boxed value.
            if (!value.GetType().IsEnum) throw new Exception("ExceptionIfNotDefined is for Enum objects only.");
            if (!Enum.IsDefined(value.GetType(), value)) throw new Exception(String.Format("'{0}' is not a valid value for this enum.", value.GetType().Name));
        }

        /// <summary>
        /// Throws an exception if the specified value is not defined in its corresponding Enum type using the given error message
        /// </summary>
        /// <param name="value">The enum whose value to validate</param>
        /// <param name="errorMsg">The error message to supply to the exception (passed into String.Format())</param>
        public static void ExceptionIfNotDefined(this Enum value, string errorMsg)
        {
            if (!value.GetType().IsEnum) throw new Exception("ExceptionIfNotDefined is for Enum objects only.");
            // The value is unboxed as int, so an enum with another underlying type throws an
            // invalid cast instead of the intended message.
            if (!Enum.IsDefined(value.GetType(), value)) throw new Exception(String.Format(errorMsg, (int)(object)value));
        }

        /// <summary>
        /// Gets the name of the given enum's corresponding value using the Descriptions Attribute
        /// </summary>
        /// <param name="enumVal">The enum in question</param>
        /// <returns>The name of the enum's corresponding value</returns>
        public static string GetName(this Enum enumVal)
        {
            // Falls back to the member name when no DescriptionsAttribute is present.
            DescriptionsAttribute attr = GetAttributeOfType<DescriptionsAttribute>(enumVal);
            if (attr != null)
            {
                return attr.Name;
            }
            else
            {
                return enumVal.ToString();
            }
        }

        /// <summary>
        /// Gets the description of the given enum's corresponding value using the Description Attribute
        /// </summary>
        /// <param name="enumVal">The enum in question</param>
        /// <returns>The description of the enum's corresponding value</returns>
        public static string GetDescription(this Enum enumVal)
        {
            // A DescriptionsAttribute takes precedence over a standard DescriptionAttribute; with
            // neither present the result is null.
            DescriptionsAttribute attr = GetAttributeOfType<DescriptionsAttribute>(enumVal);

            if (attr != null)
            {
                return attr.Description;
            }

            DescriptionAttribute attr2 = GetAttributeOfType<DescriptionAttribute>(enumVal);
            if (attr2 != null)
            {
                return attr2.Description;
            }
            return null;
        }
    }
}
