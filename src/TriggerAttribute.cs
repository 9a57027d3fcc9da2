/*
 * Marks a Trigger subclass with its markup id and with the construct and binder types that
 * TriggerLibrary creates by reflection. By default every suite and license edition is allowed.
 */
using System;

namespace AutoMate.Triggers
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class TriggerAttribute : Attribute
	{
		public TriggerAttribute(string id)
		{
			Id = id;
			SupportedSuites = HostSuite.AutoMate | HostSuite.BPA;
			LicenseNeeded = LicenseType.Pro | LicenseType.Premium;
		}

		public string Id { get; set; }
		public Type Construct { get; set; }
		public Type Binder { get; set; }
		public HostSuite SupportedSuites { get; set; }
		public LicenseType LicenseNeeded { get; set; }
		public string LicenseId { get; set; }
	}
}
