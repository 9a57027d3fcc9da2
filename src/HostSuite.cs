/*
 * Host product flags; TriggerAttribute defaults to both, a library picks one.
 */
using System;

namespace AutoMate.Triggers
{
    [Flags]
	public enum HostSuite
	{
		AutoMate = 1,
		BPA = 2
	}
}
