/*
 * License edition flags; TriggerAttribute requires both by default.
 */
using System;

namespace AutoMate.Triggers
{
    [Flags]
	public enum LicenseType
	{
		Pro = 0x01,
		Premium = 0x02
	}
}
