/*
 * Defines the exception raised when a named dynamic binding cannot be hooked.
 */
using System;

namespace Epic.OnlineServices
{
	internal class DynamicBindingException : Exception
	{
		public DynamicBindingException(string bindingName) : base($"Failed to hook dynamic binding for '{bindingName}'")
		{
		}
	}
}
