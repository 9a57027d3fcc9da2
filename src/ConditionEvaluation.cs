namespace AutoMate.Triggers
{
	/// <summary>
	/// Only the two members are declared here. Immediate is the first-declared member.
	/// </summary>
	public enum ConditionEvaluation
	{
		Immediate,

		Delayed
	}
}
