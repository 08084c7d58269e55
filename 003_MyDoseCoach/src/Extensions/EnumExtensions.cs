/*
 * Returns an enum value's DescriptionAttribute text, or its plain name when it has none, by
 * looking up the public field named after the value.
 */
using System;
using System.ComponentModel;

namespace MyDoseCoach.Extensions
{
    public static class EnumExtensions
    {
		public static string Description(this Enum value)
		{
			var attr = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

			if (attr != null && attr.Length > 0)
				return attr[0].Description;
			else
				return value.ToString();
		}
    }
}
