/*
 * Wraps the static System.Enum calls as extension methods on enum values and as a generic Enum<T>
 * class, so callers pass a value or a type argument instead of a Type object. GetDescription reads
 * a [Description] attribute from the value's field and falls back to the member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace MELDENEX
{
    public static class EnumExtensions
    {
        public static string Format(this Enum self, string format)
        {
            return Enum.Format(self.GetType(), self, format);
        }

        public static string GetName(this Enum self)
        {
            return Enum.GetName(self.GetType(), self);
        }

        public static string GetDescription(this Enum self)
        {
            var type = self.GetType();

            // Looks the field up by ToString(); a value with no single named member, such as a
            // combined flag, finds no field and is named by ToString() itself.
            FieldInfo field = type.GetField(self.ToString());
            if (field == null)
            {
                return self.ToString();
            }

            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return GetName(self);
            }
        }
    }

    /// <summary>
    /// T is constrained only to struct, so a non-enum struct compiles, but the System.Enum calls
    /// then throw an ArgumentException at run time.
    /// </summary>
    public static class Enum<T> where T : struct
    {
        public static string[] GetNames()
        {
            return Enum.GetNames(typeof(T));
        }

        public static Type GetUnderlyingType()
        {
            return Enum.GetUnderlyingType(typeof(T));
        }

        public static T[] GetValues()
        {
            return (T[])Enum.GetValues(typeof(T));
        }
		
		/// <summary>
		/// Throws if the string names no member and is not a number; a numeric string is accepted
		/// even if it matches no member.
		/// </summary>
		public static T Parse(string value)
		{
			return (T)Enum.Parse(typeof(T), value);
		}
		
		public static T Parse(string value, bool ignoreCase)
		{
			return (T)Enum.Parse(typeof(T), value, ignoreCase);
		}

        public static T ToObject<TValue>(TValue value)
        {
            return (T)Enum.ToObject(typeof(T), value);
        }
    }
}
