/*
 * Carries the file trigger's settings as plain properties that FileBinder fills and reads field
 * for field. TriggerType.File places it in the library's order list.
 */
using AutoMate.Constructs.v11;

namespace AutoMate.Triggers.Example
{
	public class FileConstruct : TriggerConstruct
	{
		public override TriggerType TriggerType { get { return TriggerType.File; } }

		public string Path { get; set; }
		public bool IsEnabled { get; set; }
		public bool IgnoreExistingCondition { get; set; }
		public bool IsMultiFiringEnabled { get; set; }
		public int MultiFireValue { get; set; }
		public ConditionEvaluation ConditionEvaluation { get; set; }
		public bool IsConditionTimeoutEnabled { get; set; }
		public int ConditionTimeoutValue { get; set; }
		public TimeUnit ConditionTimeoutUnits { get; set; }
	}
}
