namespace Epic.OnlineServices.Logging
{
	/// <summary>
	/// Severity of a log message
	/// </summary>
	internal enum LogLevel
	{
		Error
	}
}
