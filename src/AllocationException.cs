using System;

namespace Epic.OnlineServices
{
	/// <summary>
	/// Exception thrown when an invalid attempt is made to allocate unmanaged memory
	/// </summary>
	internal class AllocationException : Exception
	{
		public AllocationException(string message) : base(message)
		{

		}
	}

	internal class ExternalAllocationException : AllocationException
	{
		/// <summary>
		/// The address is printed in hex with no prefix, e.g. 7936 shows as 1F00.
		/// </summary>
		public ExternalAllocationException(IntPtr address, Type type) : base($"Attempting to allocate '{type}' over externally allocated memory at {address.ToString("X")}")
		{

		}
	}
}
