namespace Epic.OnlineServices.Logging
{
	/// <summary>
	/// A report handed to a registered <see cref="LogMessageFunc"/>
	/// </summary>
	internal struct LogMessage
	{
		public LogLevel Level { get; set; }
		public string Category { get; set; }
		public string Message { get; set; }
	}
}
