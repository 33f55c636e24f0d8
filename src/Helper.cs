using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace Epic.OnlineServices
{
	/// <summary>
	/// Static registry of callbacks by name. Safe to read and write from several threads at once.
	/// </summary>
	internal static class Helper
	{
		private static readonly ConcurrentDictionary<string, Delegate> m_staticCallbacks = new ConcurrentDictionary<string, Delegate>();

		/// <summary>
		/// Registers the callback under the name, replacing any callback already there
		/// </summary>
		public static void AddStaticCallback(string name, Delegate callback)
		{
			m_staticCallbacks[name] = callback;
		}

		/// <summary>
		/// Gets the callback registered under the name if it is of type <typeparamref name="T"/>
		/// </summary>
		public static bool TryGetStaticCallback<T>(string name, [NotNullWhen(true)] out T? callback) where T : Delegate
		{
			m_staticCallbacks.TryGetValue(name, out Delegate? found);
			callback = found as T;
			return callback != null;
		}
	}
}
