/*
 * Checks that exception messages name what failed.
 */
using System;
using Xunit;

namespace Epic.OnlineServices.Tests
{
	public class ExceptionTests
	{
		[Fact]
		public void MessagesNameWhatFailed()
		{
			AllocationException allocation = new ExternalAllocationException(new IntPtr(7936), typeof(BoxedData));
			// 7936 is 0x1F00, so the address appears as uppercase hex without a prefix.
			Assert.EndsWith("at 1F00", allocation.Message);
			Assert.Contains(typeof(BoxedData).ToString(), allocation.Message);
			Assert.Contains("'MyBinding'", new DynamicBindingException("MyBinding").Message);
		}
	}
}
