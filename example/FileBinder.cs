/*
 * Holds the file trigger's settings and moves them between three forms: a FileConstruct, trigger
 * markup read through IAmlReader and written through IAmlWriter, and another binder. CopyTo and
 * Clone both go through a fresh FileConstruct, so only what that construct carries is copied, and
 * Suite and InstanceId stay as the target had them. The markup pair writes nothing for a value
 * equal to its default and reads that same default back when the key is absent.
 */
using AutoMate.Constructs.v11;

namespace AutoMate.Triggers.Example
{
	/// <summary>
	/// The file trigger's settings. A multi-fire count is required when multi-firing is on.
	/// </summary>
	public class FileBinder : IBinder
	{
		/// <summary>
		/// These match the fallbacks that Load(IAmlReader) uses and Save(IAmlWriter) leaves out, so
		/// a value ends up the same whether it was set here or read from markup that lacks it.
		/// </summary>
		public FileBinder()
		{
			IsEnabled = true;
			MultiFireValue = 1;
			ConditionTimeoutValue = 1;
			ConditionTimeoutUnits = TimeUnit.Seconds;
		}

		public string Path { get; set; }
		public bool IsEnabled { get; set; }
		public HostSuite Suite { get; set; }
		/// <summary>
		/// Fixed to the tag that the FileTrigger attribute declares.
		/// </summary>
		public string TriggerId { get { return "file"; } }
		public string InstanceId { get; set; }
		public bool IgnoreExistingCondition { get; set; }
		public bool IsMultiFiringEnabled { get; set; }
		public int MultiFireValue { get; set; }
		public ConditionEvaluation ConditionEvaluation { get; set; }
		public bool IsConditionTimeoutEnabled { get; set; }
		public int ConditionTimeoutValue { get; set; }
		public TimeUnit ConditionTimeoutUnits { get; set; }

		public void Load(TriggerConstruct construct)
		{
			FileConstruct c = (FileConstruct)construct;
			Path = c.Path;
			IsEnabled = c.IsEnabled;
			IgnoreExistingCondition = c.IgnoreExistingCondition;
			IsMultiFiringEnabled = c.IsMultiFiringEnabled;
			MultiFireValue = c.MultiFireValue;
			ConditionEvaluation = c.ConditionEvaluation;
			IsConditionTimeoutEnabled = c.IsConditionTimeoutEnabled;
			ConditionTimeoutValue = c.ConditionTimeoutValue;
			ConditionTimeoutUnits = c.ConditionTimeoutUnits;
		}

		public void Save(TriggerConstruct construct)
		{
			FileConstruct c = (FileConstruct)construct;
			c.Path = Path;
			c.IsEnabled = IsEnabled;
			c.IgnoreExistingCondition = IgnoreExistingCondition;
			c.IsMultiFiringEnabled = IsMultiFiringEnabled;
			c.MultiFireValue = MultiFireValue;
			c.ConditionEvaluation = ConditionEvaluation;
			c.IsConditionTimeoutEnabled = IsConditionTimeoutEnabled;
			c.ConditionTimeoutValue = ConditionTimeoutValue;
			c.ConditionTimeoutUnits = ConditionTimeoutUnits;
		}

		public void Load(IAmlReader aml)
		{
			Path = aml.GetString("path");
			IsEnabled = aml.GetBooleanDefault("enabled", true);
			IgnoreExistingCondition = aml.GetBoolean("ignoreexistingcondition");
			IsMultiFiringEnabled = aml.GetBoolean("multifire");
			// MULTIFIREVALUE is looked up only when multi-firing is on. Markup with MULTIFIRE=YES
			// and no count throws MissingRequiredParameterException, as the library tests expect.
			// With multi-firing off, the old count stays, which is 1 for a new binder.
			if (IsMultiFiringEnabled)
				MultiFireValue = aml.GetInteger("multifirevalue");
			// The evaluation mode is stored as its ordinal, and an absent key gives ordinal 0.
			ConditionEvaluation = EnumExtension.GetFromOrdinal<ConditionEvaluation>(aml.GetIntegerDefault("conditionevaluation", 0));
			IsConditionTimeoutEnabled = aml.GetBoolean("conditiontimeout");
			ConditionTimeoutValue = aml.GetIntegerDefault("conditiontimeoutvalue", 1);
			ConditionTimeoutUnits = aml.GetEnumDefault("conditiontimeoutunits", TimeUnit.Seconds);
		}

		public void Save(IAmlWriter aml)
		{
			aml.SetString("path", Path, false);
			aml.SetBooleanDefault("enabled", IsEnabled, true);
			aml.SetBoolean("ignoreexistingcondition", IgnoreExistingCondition);
			aml.SetBoolean("multifire", IsMultiFiringEnabled);
			// The count is written only together with an enabled flag, mirroring Load.
			if (IsMultiFiringEnabled)
				aml.SetInteger("multifirevalue", MultiFireValue);
			aml.SetIntegerDefault("conditionevaluation", (int)ConditionEvaluation, 0);
			aml.SetBoolean("conditiontimeout", IsConditionTimeoutEnabled);
			aml.SetIntegerDefault("conditiontimeoutvalue", ConditionTimeoutValue, 1);
			aml.SetEnumDefault("conditiontimeoutunits", ConditionTimeoutUnits, TimeUnit.Seconds);
		}

		public void CopyTo(IBinder binder)
		{
			FileConstruct construct = new FileConstruct();
			Save(construct);
			binder.Load(construct);
		}

		public object Clone()
		{
			FileBinder clone = new FileBinder();
			CopyTo(clone);
			return clone;
		}
	}
}
