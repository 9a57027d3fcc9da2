/*
 * Windows releases, with Unknown first at value 0.
 */
namespace AutoMate.Triggers
{
	public enum OS
	{
		Unknown,
		Win2000,
		XP,
		Server2003,
		Server2003r2,
		Vista,
		Server2008,
		Win7,
		Server2008r2
	}
}
