/*
 * Units for durations, where each Parameter is its markup text. Milliseconds is declared first
 * with value 4, so it is the first-field default, while Seconds holds 0.
 */
using AutoMate.Resources.Triggers;
using AutoMate.Utilities.UI.Attributes;

namespace AutoMate.Triggers
{
	public enum TimeUnit
	{
		[EnumMarkup(ResourceClass = typeof(R), Parameter = "milliseconds")]
		Milliseconds = 4,

		[EnumMarkup(ResourceClass = typeof(R), Parameter = "seconds")]
		Seconds = 0,

		[EnumMarkup(ResourceClass = typeof(R), Parameter = "minutes")]
		Minutes = 1,

		[EnumMarkup(ResourceClass = typeof(R), Parameter = "hours")]
		Hours = 2,

		[EnumMarkup(ResourceClass = typeof(R), Parameter = "days")]
		Days = 3
	}
}
