namespace AutoMate.Utilities.v11
{
	/// <summary>
	/// Facts about the running product. The host sets IsBPA at its start, before it creates its
	/// library; false means the AutoMate suite.
	/// </summary>
	public static class InfoManager
	{
		public static bool IsBPA { get; set; }

		public static int GetMajorVersion()
		{
			return typeof(InfoManager).Assembly.GetName().Version.Major;
		}
	}
}
