namespace DRData
{
	/// <summary>
	/// Error log of the data classes.
	/// </summary>
	public static class DebugUtility
	{
		public static void DebugErrorLog(string message)
		{
			DRDebug.LogError(message);
		}
	}
}
