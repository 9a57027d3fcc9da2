/*
 * Typed write access to named trigger settings, implemented by TriggerMarkup. Unset removes a
 * name. The Default variants remove the name instead of writing when the value equals the default,
 * and writeEmpty false drops a blank string or an empty array rather than storing it.
 */
using System;

namespace AutoMate.Triggers
{
	public interface IAmlWriter
	{
		void Unset( string name );
		void SetString(string name, string value, bool writeEmpty);
		void SetStringDefault(string name, string value, string defaultValue);
		void SetEnum(string name, Enum value);
		void SetEnumDefault(string name, Enum value, Enum defaultValue);
		void SetBoolean(string name, bool value);
		void SetBooleanDefault( string name, bool value, bool defaultValue );
		void SetInteger(string name, int value);
		void SetIntegerDefault(string name, int value, int defaultValue);
		void SetUInteger(string name, uint value);
		void SetUIntegerDefault( string name, uint value, uint defaultValue );
		void SetLong( string name, long value );
		void SetLongDefault( string name, long value, long defaultValue );
		void SetStringArray( string name, string[] array, char delimiter, bool writeEmpty );
		void SetStringDateTimeArray( string name, string[] array, char delimiter, bool writeEmpty );
	}
}
