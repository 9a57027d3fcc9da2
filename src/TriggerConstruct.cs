namespace AutoMate.Constructs.v11
{
	/// <summary>
	/// The triggers of TriggerLibrary's order list, numbered from 1; a trigger without a construct
	/// keeps 0.
	/// </summary>
	public enum TriggerType
	{
		Schedule = 1,
		File,
		Window,
		KeyEvent,
		Process,
		Service,
		Database,
		EventLog,
		Performance,
		WMI,
		SNMP,
		Startup,
		Idle,
		SharePoint,
		Email
	}

	/// <summary>
	/// The stored settings of one trigger. The host subclasses it for each trigger.
	/// </summary>
	public abstract class TriggerConstruct
	{
		public abstract TriggerType TriggerType { get; }
	}
}
