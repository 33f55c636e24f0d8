namespace Epic.OnlineServices.Logging
{
	/// <summary>
	/// Callback that receives log messages
	/// </summary>
	internal delegate void LogMessageFunc(LogMessage message);
}
