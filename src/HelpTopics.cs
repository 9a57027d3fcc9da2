namespace AutoMate.Utilities.v11
{
	/// <summary>
	/// None is member 0, the topic a trigger returns when it names none.
	/// </summary>
	public enum HelpTopics
	{
		None
	}
}
