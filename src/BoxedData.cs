namespace Epic.OnlineServices
{
	/// <summary>
	/// Variable of object data embedded with other data such as CallbackInfo when object data is boxed.
	/// </summary>
	internal sealed class BoxedData
	{
		/// <summary>
		/// Set only here, so the boxed value never changes; it may be null.
		/// </summary>
		public object? Data { get; private set; }

		public BoxedData(object? data)
		{
			Data = data;
		}
	}
}
