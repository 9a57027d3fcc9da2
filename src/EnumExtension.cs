/*
 * Reads enum members through reflection over their public static fields, so that markup text,
 * display labels and default values can be tied to enum members. GetParameter, GetLabel and
 * IsFirst start from a value, while GetFromOrdinal, GetFromParameter and GetDefault start from a
 * type parameter and map back to a member. Throughout, the default is the first field that
 * reflection returns, not the member whose value is zero. Every lookup that finds no match falls
 * back to that default. ExtractAsDictionary, EnumEnums and FindEnum serve callers that need all
 * members or a scan driven by a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMate.Utilities.UI.Attributes;

using static System.StringComparison;

namespace AutoMate.Triggers
{
	public static class EnumExtension
	{
		/// <summary>
		/// Finds the field whose boxed value equals e and returns the Parameter of its
		/// EnumMarkupAttribute. It returns null when that field has no such attribute, or when e
		/// matches no field, as with an unnamed value or a combination of flags.
		/// </summary>
		public static string GetParameter(this Enum e)
		{
			Type enumType = e.GetType();
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);

			foreach (FieldInfo fi in fields)
			{
				if (fi.GetValue(e).Equals(e))
				{
					EnumMarkupAttribute[] atts = (EnumMarkupAttribute[])fi.GetCustomAttributes(typeof(EnumMarkupAttribute), false);
					if (atts == null || atts.Length < 1)
						return null;

					return atts[0].Parameter;
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the same field search as GetParameter, but the text comes from
		/// EnumMarkupAttribute.GetLabel.
		/// </summary>
		public static string GetLabel(this Enum e)
		{
			Type enumType = e.GetType();
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);

			foreach (FieldInfo fi in fields)
			{
				if (fi.GetValue(e).Equals(e))
				{
					EnumMarkupAttribute[] atts = (EnumMarkupAttribute[])fi.GetCustomAttributes(typeof(EnumMarkupAttribute), false);
					if (atts == null || atts.Length < 1)
						return null;

					return EnumMarkupAttribute.GetLabel(fi, atts[0]);
				}
			}
			return null;
		}

		public static bool IsFirst(this Enum e)
		{
			Type enumType = e.GetType();
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			if (fields.Length < 1)
				return false;

			// For TimeUnit this is Milliseconds, the first member listed, even though its value is
			// 4 and Seconds holds 0.
			return fields[0].GetValue(e).Equals(e);
		}

		/// <summary>
		/// Each field value is unboxed as int. For TimeUnit, ord 2 gives Hours, while ord 7 matches
		/// nothing and falls to GetDefault, which is Milliseconds.
		/// </summary>
		public static T GetFromOrdinal<T>(int ord)
		{
			Type enumType = typeof(T);
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);

			foreach (var fi in fields)
				if ((int)fi.GetValue(null) == ord)
					return (T)fi.GetValue(null);

			return GetDefault<T>();
		}

		public static T GetFromParameter<T>(string parameter)
		{
			return GetFromParameter<T>(parameter, InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Fields without markup or with a null Parameter are skipped. The one-argument overload
		/// compares with invariant culture ignoring case, so SECONDS gives TimeUnit.Seconds, while
		/// unknown text such as weeks gives the first field.
		/// </summary>
		public static T GetFromParameter<T>(string parameter, StringComparison comparison)
		{
			Type enumType = typeof(T);
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (var fi in fields)
			{
				EnumMarkupAttribute[] atts = (EnumMarkupAttribute[])fi.GetCustomAttributes(typeof(EnumMarkupAttribute), false);
				if (atts == null || atts.Length == 0)
					continue;

				if (atts[0].Parameter == null)
					continue;

				if (atts[0].Parameter.Equals(parameter, comparison) )
					return (T)fi.GetValue(null);
			}

			return GetDefault<T>();
		}

		public static T GetDefault<T>()
		{
			Type enumType = typeof(T);
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			if (fields.Length < 1)
				return default(T);
			return (T)fields[0].GetValue(null);
		}

		private static string GetDisplayString(FieldInfo fi, EnumMarkupAttribute[] a)
		{
			if (a == null || a.Length < 1)
				return null;
			return EnumMarkupAttribute.GetLabel(fi, a[0]);
		}

		/// <summary>
		/// Returns a Dictionary keyed by the enum type itself, with display text as values. An
		/// empty selectedValues keeps every member; otherwise a member is kept only when its int
		/// value equals one of the selected values. Members without markup show their ToString
		/// name. Two members sharing one value would make Add throw.
		/// </summary>
		public static IDictionary ExtractAsDictionary(Type type, params IConvertible[] selectedValues)
		{
			var dictType = typeof(Dictionary<,>).MakeGenericType(type, typeof(string));
			IDictionary d = (IDictionary)Activator.CreateInstance(dictType);
			FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);

			foreach (var fi in fields)
			{
				IConvertible enumValue = (IConvertible)fi.GetValue(null);
				if ( selectedValues.Length != 0 )
				{
					if ( !selectedValues.Any( (v) => (int)v == (int)enumValue ))
					{
						continue;
					}
				}
				var enumAttributes = (EnumMarkupAttribute[])fi.GetCustomAttributes(typeof(EnumMarkupAttribute), false);
				string displayString = GetDisplayString(fi, enumAttributes);
				if ( displayString == null )
					displayString = enumValue.ToString();
				
				d.Add(enumValue, displayString);
			}

			return d;
		}

		/// <summary>
		/// Stops at the first field for which the callback returns false.
		/// </summary>
		public static void EnumEnums(Type enumType, EnumEnumerator enumEnum)
		{
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (var fi in fields)
				if (!enumEnum((IConvertible)fi.GetValue(null), fi))
					return;
		}

		/// <summary>
		/// Returns the first value the callback accepts, or null when it accepts none.
		/// </summary>
		public static object FindEnum(Type enumType, EnumEnumerator enumEnum)
		{
			FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (var fi in fields)
			{
				var value = (IConvertible)fi.GetValue(null);
				if (enumEnum(value, fi))
					return value;
			}

			return null;
		}

		public delegate bool EnumEnumerator(Object enumInstance, FieldInfo fieldInfo);
	}
}
