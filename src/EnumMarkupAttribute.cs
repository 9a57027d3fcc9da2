using System;
using System.Reflection;

namespace AutoMate.Utilities.UI.Attributes
{
	/// <summary>
	/// Marks an enum member with its markup text and the resource class that holds its label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class EnumMarkupAttribute : Attribute
	{
		public Type ResourceClass { get; set; }
		public string Parameter { get; set; }

		/// <summary>
		/// The label is the resource class's string named after the enum member, or null when
		/// there is none.
		/// </summary>
		public static string GetLabel(FieldInfo field, EnumMarkupAttribute attribute)
		{
			if (attribute.ResourceClass == null)
				return null;

			PropertyInfo property = attribute.ResourceClass.GetProperty(field.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (property == null)
				return null;

			return property.GetValue(null) as string;
		}
	}
}
