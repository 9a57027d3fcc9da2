namespace AutoMate.Triggers
{
	/// <summary>
	/// The caller's context. Under a runtime context markup is read strictly.
	/// </summary>
	public interface ITriggerContext
	{
	}

	public interface ITriggerRuntimeContext : ITriggerContext
	{
	}
}
