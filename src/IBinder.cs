/*
 * Editable settings of one trigger instance, loaded from and saved to either a TriggerConstruct or
 * AML markup; TriggerLibrary sets Suite before calling Load.
 */
using System;
using AutoMate.Constructs.v11;

namespace AutoMate.Triggers
{
	public interface IBinder : ICloneable
	{
		bool IsEnabled { get; }

		HostSuite Suite { get; set; }
		string TriggerId { get; }
		string InstanceId { get; }
		bool IgnoreExistingCondition { get; }
		bool IsMultiFiringEnabled { get; }
		int MultiFireValue { get; }
		ConditionEvaluation ConditionEvaluation { get; }
		bool IsConditionTimeoutEnabled { get; }
		int ConditionTimeoutValue { get; }
		TimeUnit ConditionTimeoutUnits { get; }
		
		void Load(TriggerConstruct construct);
		void Save(TriggerConstruct construct);
		void Load(IAmlReader aml);
		void Save(IAmlWriter aml);
		void CopyTo(IBinder binder);
	}
}
