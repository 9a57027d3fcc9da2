/*
 * Typed read access to named trigger settings, implemented in TriggerMarkup over its attribute
 * map. The Default variants return the given value when the name is absent. GetEnum with required
 * set throws MissingRequiredParameterException for an absent name. Date-time arrays are converted
 * from invariant to current culture on read.
 */
namespace AutoMate.Triggers
{
	public interface IAmlReader
	{
		bool Has(string name);
		string GetString(string name);
		string GetStringDefault(string name, string defaultValue);
		T GetEnum<T>(string name, bool required);
		T GetEnumDefault<T>(string name, T defaultValue);
		bool GetBoolean(string name);
		bool GetBooleanDefault(string name, bool defaultValue);
		int GetInteger(string name);
		int GetIntegerDefault(string name, int defaultValue);
		long GetLong( string name );
		long GetLongDefault( string name, long defaultValue );
		uint GetUInteger( string name );
		uint GetUIntegerDefault( string name, uint defaultValue );
		string[] GetStringArray( string name, char delimiter );
		string[] GetStringArrayDefault( string name, char delimiter, string[] defaultItems );
		string[] GetStringDateTimeArray( string name, char delimiter );
		string[] GetStringDateTimeArrayDefault( string name, char delimiter, string[] defaultItems );
	}
}
