/*
 * Holds one trigger's settings as a trigger id plus a case-insensitive map of named string values,
 * and converts them to and from a single XML element whose name is the id and whose attributes are
 * the settings. Typed getters and setters sit over the map, storing booleans as YES or NO, enums
 * as their markup Parameter and numbers as text. Most writers leave an attribute out when it holds
 * the default, and the matching readers return the default for a missing attribute, so values
 * survive a round trip while markup stays short. The IAmlReader and IAmlWriter members map onto
 * these overloads, partly through explicit implementations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace AutoMate.Triggers
{
	public class TriggerMarkup : IAmlReader, IAmlWriter
	{
		/// <summary>
		/// Read back ignoring case, so yes also counts as true.
		/// </summary>
		public const string TrueValue = "YES";
		public const string FalseValue = "NO";

		private TriggerMarkup()
		{
			Parameters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		}

		internal static TriggerMarkup CreateFromXml(string markupXml)
		{
			TriggerMarkup instance = new TriggerMarkup();
			instance.ParseMarkup(markupXml);
			return instance;
		}

		internal static TriggerMarkup CreateFromTriggerId(string triggerId)
		{
			TriggerMarkup instance = new TriggerMarkup();
			instance.TriggerId = triggerId;
			return instance;
		}

		/// <summary>
		/// Only the root element's attributes are read, and child elements are ignored. The id is
		/// lowercased, so a root FILE with attribute PATH set to x gives id file and parameter PATH
		/// = x. Attribute names that differ only in case collapse into one key, and the last one
		/// wins.
		/// </summary>
		protected void ParseMarkup(string markup)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(markup);
			XmlElement element = doc.DocumentElement;
			TriggerId = element.Name.ToLower();
			foreach (XmlAttribute attribute in element.Attributes)
				Parameters[attribute.Name] = attribute.Value;
		}

		public string GetMarkup()
		{
			XmlDocument doc = new XmlDocument();
			// Element and attribute names are uppercased on output, so parsing and writing again
			// changes case but not content. The id must be a valid XML name, or LoadXml throws.
			doc.LoadXml("<" + TriggerId.ToUpperInvariant() + "/>");
			XmlElement element = doc.DocumentElement;
			foreach (KeyValuePair<string, string> pair in Parameters)
			{
				var attr = doc.CreateAttribute(pair.Key.ToUpperInvariant());
				attr.Value = pair.Value;
				element.Attributes.Append(attr);
			}

			return element.OuterXml;
		}

		public string TriggerId { get; private set; }
		public Trigger Trigger { get; internal set; }

		/// <summary>
		/// Keys ignore case, so Path and PATH address the same setting.
		/// </summary>
		protected Dictionary<string, string> Parameters { get; set; }

		public virtual bool Has(string name)
		{
			return Parameters.ContainsKey(name);
		}

		public virtual void Unset( string name )
		{
			if ( this.Has( name ))
				Parameters.Remove(name);
		}
		
		/// <summary>
		/// When the name is absent, allowWhitespace true gives an empty string and false throws
		/// MissingRequiredParameterException. A present value comes back unchanged, whether blank
		/// or not.
		/// </summary>
		public virtual string GetString(string name, bool allowWhitespace)
		{
			if (!this.Has(name))
			{
				if (!allowWhitespace)
					throw new MissingRequiredParameterException(name);
				else
					return string.Empty;
			}

			return Parameters[name];
		}

		public virtual string GetString(string name, string defValue)
		{
			if (!this.Has(name))
				return defValue;
			return Parameters[name];
		}

		public virtual T GetEnum<T>(string name)
		{
			return GetEnum<T>(name, false);
		}

		private T GetEnum<T>(string name, bool required)
		{
			return GetEnum<T>(name, (IConvertible)EnumExtension.GetDefault<T>(), required);
		}


		public virtual T GetEnum<T>(string name, IConvertible defaultValue)
		{
			return GetEnum<T>(name, defaultValue, false);
		}

		/// <summary>
		/// A present value is matched through GetFromParameter, so unrecognised text gives the
		/// enum's first field rather than defaultValue. For example, TimeUnit text weeks with
		/// default Seconds returns Milliseconds.
		/// </summary>
		private T GetEnum<T>(string name, IConvertible defaultValue, bool required)
		{
			if (!this.Has(name))
			{
				if (required)
					throw new MissingRequiredParameterException(name);
				return (T)defaultValue;
			}

			string val = this.GetString(name);

			return EnumExtension.GetFromParameter<T>(val);
		}

		public virtual bool GetBoolean(string name)
		{
			return this.GetBoolean(null, name, false);
		}

		public virtual bool GetBoolean(string name, bool reverse)
		{
			return this.GetBoolean(null, name, reverse);
		}

		public virtual bool GetBoolean(ITriggerContext context, string name)
		{
			return this.GetBoolean(context, name, false);
		}
		
		/// <summary>
		/// A missing attribute returns reverse. Text other than YES or NO also returns reverse,
		/// except under an ITriggerRuntimeContext, where it throws FormatException. Example: value
		/// maybe, a null context and reverse false give false.
		/// </summary>
		public virtual bool GetBoolean(ITriggerContext context, string name, bool reverse)
		{
			var val = this.GetString(name, null);
			if (val == null)
				return reverse;

			if (string.Equals(FalseValue, val, StringComparison.OrdinalIgnoreCase))
				return false;

			if (string.Equals(TrueValue, val, StringComparison.OrdinalIgnoreCase))
				return true;

			if (context is ITriggerRuntimeContext)
				throw new FormatException(name);
			else
				return reverse;
		}

		/// <summary>
		/// An absent name throws MissingRequiredParameterException. Text that is non-numeric or out
		/// of range throws FormatException, with the name as its message.
		/// </summary>
		public virtual int GetInt(string name)
		{
			if (!this.Has(name))
				throw new MissingRequiredParameterException(name);
			
			int res;
			if (!int.TryParse(this.GetString(name), out res))
				throw new FormatException(name);
			return res;
		}

		/// <summary>
		/// Missing, non-numeric and overflowing text all give defValue; for example, 99999999999
		/// exceeds int and returns defValue.
		/// </summary>
		public virtual int GetInt(string name, int defValue)
		{
			if (!this.Has(name))
				return defValue;

			int res;
			if (!int.TryParse(this.GetString(name), out res))
				return defValue;

			return res;
		}

		public virtual string GetString(string name)
		{
			return this.GetString(name, true);
		}

		/// <summary>
		/// Any earlier value is removed first, so a blank value with writeWhitespace false deletes
		/// the attribute instead of keeping the old one.
		/// </summary>
		public virtual void Set(string name, string value, bool writeWhitespace)
		{
			this.Unset(name);
			if(writeWhitespace || !String.IsNullOrWhiteSpace(value))
				Parameters[name] = value;
		}

		/// <summary>
		/// Writes only the non-default state: YES when reverse is false, NO when it is true. The
		/// default state leaves the attribute out.
		/// </summary>
		public virtual void Set(string name, bool value, bool reverse)
		{
			this.Unset(name);
			if (reverse)
			{
				if (!value)
					this.Set(name, FalseValue);
			}
			else
			{
				if (value)
					this.Set(name, TrueValue);
			}
		}

		/// <summary>
		/// The first field is left out unless writeDefault is set. A missing attribute reads back
		/// as that same first field, so the round trip holds.
		/// </summary>
		public virtual void Set(string name, Enum enumValue, bool writeDefault)
		{
			this.Unset(name);
			if (writeDefault || !enumValue.IsFirst())
				this.Set(name, enumValue.GetParameter());
		}

		public virtual void Set(string name, Enum enumValue)
		{
			this.Set(name, enumValue, true);
		}

		public virtual void Set(string name, int value)
		{
			this.Set(name, value.ToString());
		}

		public virtual void Set(string name, string value)
		{
			this.Set(name, value, true);
		}

		public virtual void Set(string name, bool value)
		{
			this.Set(name, value, false);
		}

		/// <summary>
		/// GetString with false throws MissingRequiredParameterException for an absent name;
		/// present text that cannot be parsed throws FormatException.
		/// </summary>
		public virtual long GetLong(string name)
		{
			long res;
			if (!long.TryParse(this.GetString(name, false), out res))
				throw new FormatException(name);
			return res;
		}

		/// <summary>
		/// An absent name yields null, which TryParse rejects, so both missing and bad text give
		/// defaultValue.
		/// </summary>
		public virtual long GetLongDefault(string name, long defaultValue)
		{
			long res;
			if (!long.TryParse(this.GetString(name, null), out res))
				return defaultValue;
			return res;
		}

		public virtual uint GetUInteger(string name)
		{
			uint res;
			if (!uint.TryParse(this.GetString(name, false), out res))
				throw new FormatException(name);
			return res;
		}

		public virtual uint GetUIntegerDefault(string name, uint defaultValue)
		{
			uint res;
			if (!uint.TryParse(this.GetString(name, null), out res))
				return defaultValue;
			return res;
		}

		public virtual string[] GetStringArray(string name, char delimiter)
		{
			return this.GetStringArrayDefault(name, delimiter, new string[0]);
		}

		/// <summary>
		/// A missing or empty attribute gives defaultItems.
		/// </summary>
		public virtual string[] GetStringArrayDefault(string name, char delimiter, string[] defaultItems)
		{
			string val = this.GetString(name, null);
			if (string.IsNullOrEmpty(val))
				return defaultItems;
			// Empty items are kept, so a;;b gives a, an empty string, and b.
			return val.Split(delimiter);
		}

		public virtual string[] GetStringDateTimeArray(string name, char delimiter)
		{
			return this.GetStringDateTimeArrayDefault(name, delimiter, new string[0]);
		}

		/// <summary>
		/// Items are stored in the invariant culture and come back in the current culture's form.
		/// </summary>
		public virtual string[] GetStringDateTimeArrayDefault(string name, char delimiter, string[] defaultItems)
		{
			// Null is passed as the sentinel, so a missing or empty attribute can be told apart
			// from the caller's defaultItems. DateTime.Parse throws FormatException on any item
			// that is not a valid date.
			string[] items = this.GetStringArrayDefault(name, delimiter, null);
			if (items == null)
				return defaultItems;
			return items.Select(item => DateTime.Parse(item, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture)).ToArray();
		}

		/// <summary>
		/// Each Set*Default writer leaves the attribute out when the value equals the default, so
		/// that the matching Get*Default reads the default back.
		/// </summary>
		public virtual void SetStringDefault(string name, string value, string defaultValue)
		{
			// Uses ordinal comparison; a value that differs from the default is written even when
			// blank.
			if (string.Equals(value, defaultValue))
				this.Unset(name);
			else
				this.Set(name, value);
		}

		/// <summary>
		/// A non-default value is written even when it is the enum's first field, because Set(name,
		/// Enum) passes writeDefault true.
		/// </summary>
		public virtual void SetEnumDefault(string name, Enum value, Enum defaultValue)
		{
			if (value.Equals(defaultValue))
				this.Unset(name);
			else
				this.Set(name, value);
		}

		public virtual void SetIntegerDefault(string name, int value, int defaultValue)
		{
			// The values are compared as text, which for integers gives the same result as
			// comparing numbers.
			this.SetStringDefault(name, value.ToString(), defaultValue.ToString());
		}

		public virtual void SetUInteger(string name, uint value)
		{
			this.Set(name, value.ToString());
		}

		public virtual void SetUIntegerDefault(string name, uint value, uint defaultValue)
		{
			this.SetStringDefault(name, value.ToString(), defaultValue.ToString());
		}

		public virtual void SetLong(string name, long value)
		{
			this.Set(name, value.ToString());
		}

		public virtual void SetLongDefault(string name, long value, long defaultValue)
		{
			this.SetStringDefault(name, value.ToString(), defaultValue.ToString());
		}

		public virtual void SetStringArray(string name, string[] array, char delimiter, bool writeEmpty)
		{
			// An empty array joins to an empty string, so writeEmpty false leaves the attribute
			// out.
			this.Set(name, string.Join(delimiter.ToString(), array), writeEmpty);
		}

		public virtual void SetStringDateTimeArray(string name, string[] array, char delimiter, bool writeEmpty)
		{
			// Converts each item from current culture to invariant, the reverse of
			// GetStringDateTimeArrayDefault.
			this.SetStringArray(name, array.Select(item => DateTime.Parse(item, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture)).ToArray(), delimiter, writeEmpty);
		}

		string IAmlReader.GetStringDefault(string name, string defaultValue)
		{
			return this.GetString(name, defaultValue);
		}

		T IAmlReader.GetEnum<T>(string name, bool required)
		{
			// Goes to the private overload, which throws for an absent name when required is true
			// and otherwise returns the first enum field.
			return this.GetEnum<T>(name, required);
		}

		T IAmlReader.GetEnumDefault<T>(string name, T defaultValue)
		{
			return this.GetEnum<T>(name, (IConvertible)defaultValue);
		}

		bool IAmlReader.GetBooleanDefault(string name, bool defaultValue)
		{
			// defaultValue becomes reverse, so absent or unrecognised text returns it. The
			// matching SetBooleanDefault writes only the opposite state: with default true, false
			// writes NO and true writes nothing.
			return this.GetBoolean(name, defaultValue);
		}

		int IAmlReader.GetInteger(string name)
		{
			return this.GetInt(name);
		}

		int IAmlReader.GetIntegerDefault(string name, int defaultValue)
		{
			return this.GetInt(name, defaultValue);
		}

		void IAmlWriter.SetString(string name, string value, bool writeEmpty)
		{
			this.Set(name, value, writeEmpty);
		}

		void IAmlWriter.SetEnum(string name, Enum value)
		{
			this.Set(name, value);
		}

		void IAmlWriter.SetBoolean(string name, bool value)
		{
			this.Set(name, value);
		}

		void IAmlWriter.SetBooleanDefault(string name, bool value, bool defaultValue)
		{
			this.Set(name, value, defaultValue);
		}

		void IAmlWriter.SetInteger(string name, int value)
		{
			this.Set(name, value);
		}
	}
}
