namespace AutoMate.Triggers
{
	/// <summary>
	/// Immediate is the first-declared member.
	/// </summary>
	public enum ConditionEvaluation
	{
		Immediate,

		Delayed
	}
}
