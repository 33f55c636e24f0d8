using Epic.OnlineServices.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Epic.OnlineServices
{
	/// <summary>
	/// Dictionary that checks if multiple users are accessing it from different threads.
	/// </summary>
	/// <remarks>
	/// Helpful to identify thread safety issues based on stack traces.
	/// </remarks>
	internal class CheckedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
		where TKey : notnull
	{
		private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();
		/// <summary>
		/// Number of calls currently inside the dictionary. It is changed only through Interlocked.
		/// </summary>
		private int m_users;

		public int Count
		{
			get
			{
				using Token _ = Checked();
				return m_dictionary.Count;
			}
		}

		/// <summary>
		/// Mimic read-only Dictionary
		/// </summary>
		public bool TryGetValue(TKey key, out TValue value)
		{
			using Token _ = Checked();
			return m_dictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Mimic read-only Dictionary
		/// </summary>
		public bool ContainsKey(TKey key)
		{
			using Token _ = Checked();
			return m_dictionary.ContainsKey(key);
		}

		/// <summary>
		/// Mimic read-write Dictionary
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			using Token _ = Checked();
			m_dictionary.Add(key, value);
		}

		/// <summary>
		/// Mimic read-write Dictionary
		/// </summary>
		public bool Remove(TKey key)
		{
			using Token _ = Checked();
			return m_dictionary.Remove(key);
		}

		/// <summary>
		/// Mimic read-write Dictionary
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				using Token _ = Checked();
				return m_dictionary[key];
			}
			set
			{
				using Token _ = Checked();
				m_dictionary[key] = value;
			}
		}

		/// <summary>
		/// Returns disposable that begins a usage and ends the usage when disposed
		/// </summary>
		private Token Checked()
		{
			return new Token(this);
		}

		/// <summary>
		/// Called when a usage of the dictionary begins
		/// </summary>
		private void Begin()
		{
			// An increment past 1 means another call is still inside. The overlap is only logged;
			// the call still goes ahead without blocking or throwing.
			if (Interlocked.Increment(ref m_users) > 1)
				Log("Detected multiple users of thread unsafe dictionary. Stack Trace:\n" + new StackTrace(0, true));
		}

		/// <summary>
		/// Called when a usage of the dictionary ends
		/// </summary>
		private void End()
		{
			// A count still above zero after the decrement means another call overlapped this one.
			// Logging here too records the stack trace of each side.
			if (Interlocked.Decrement(ref m_users) > 0)
				Log("Detected multiple users of thread unsafe dictionary. Stack Trace:\n" + new StackTrace(0, true));
		}

		private void Log(string message)
		{
			// If no LogMessageFunc callback is registered, the report is silently dropped.
			if (Helper.TryGetStaticCallback("LogMessageFunc", out LogMessageFunc? callback))
			{
				callback(new LogMessage { Level = LogLevel.Error, Category = "Debugging", Message = message });
			}
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			using Token _ = Checked();
			// The token is disposed when this method returns, so the caller's iteration itself is
			// not counted as a usage.
			return m_dictionary.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Disposable token that begins and ends usage of dictionary
		/// </summary>
		private readonly struct Token : IDisposable
		{
			private readonly CheckedDictionary<TKey, TValue> m_dict;

			public Token(CheckedDictionary<TKey, TValue> dict)
			{
				m_dict = dict;
				// Begins the usage as soon as the token is created. The matching End runs in
				// Dispose.
				m_dict.Begin();
			}
			public void Dispose()
			{
				m_dict.End();
			}
		}
	}
}
