/*
 * Checks that the checked dictionary acts as an ordinary dictionary and that two threads inside it
 * at once are reported through the registered logging callback. The overlap is forced by a key
 * whose hashing waits at a barrier shared by both threads.
 */
using Epic.OnlineServices.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Epic.OnlineServices.Tests
{
	public class CheckedDictionaryTests
	{
		[Fact]
		public void KeepsEntries()
		{
			CheckedDictionary<string, int> dictionary = new CheckedDictionary<string, int>();
			dictionary.Add("a", 1);
			dictionary["b"] = 2;
			dictionary["c"] = 3;
			// Assigning to an existing key replaces its value, unlike Add, which throws for "b"
			// below.
			dictionary["c"] = 4;

			Assert.Equal(2, dictionary["b"]);
			Assert.True(dictionary.TryGetValue("c", out int c));
			Assert.Equal(4, c);
			Assert.False(dictionary.TryGetValue("d", out _));
			Assert.True(dictionary.Remove("a"));
			Assert.False(dictionary.Remove("a"));
			Assert.False(dictionary.ContainsKey("a"));
			Assert.True(dictionary.ContainsKey("b"));
			Assert.Equal(2, dictionary.Count);
			Assert.Equal(new[] { "b=2", "c=4" }, dictionary.Select(entry => $"{entry.Key}={entry.Value}").OrderBy(entry => entry));
			Assert.Throws<ArgumentException>(() => dictionary.Add("b", 5));
			Assert.Throws<KeyNotFoundException>(() => dictionary["a"]);
		}

		[Fact]
		public void ReportsOverlappingUse()
		{
			CheckedDictionary<Key, int> dictionary = new CheckedDictionary<Key, int>();
			// Key keeps reference equality, so each new Key(null) is a distinct key even though
			// all hash to 0.
			dictionary.Add(new Key(null), 0);

			// Nothing registered yet: the overlap goes ahead and nothing throws.
			UseFromTwoThreadsAtOnce(dictionary);

			ConcurrentQueue<LogMessage> reports = new ConcurrentQueue<LogMessage>();
			Helper.AddStaticCallback("LogMessageFunc", new LogMessageFunc(reports.Enqueue));

			dictionary.ContainsKey(new Key(null));
			dictionary[new Key(null)] = 1;
			// Sequential use from one thread produces no report.
			Assert.Empty(reports);

			// The second call to begin and the first to end each see the other inside.
			UseFromTwoThreadsAtOnce(dictionary);
			Assert.Equal(2, reports.Count);
			Assert.All(reports, report =>
			{
				Assert.Equal(LogLevel.Error, report.Level);
				Assert.Equal("Debugging", report.Category);
				Assert.StartsWith("Detected multiple users of thread unsafe dictionary", report.Message);
			});
		}

		private static void UseFromTwoThreadsAtOnce(CheckedDictionary<Key, int> dictionary)
		{
			Barrier bothInside = new Barrier(2);
			// LongRunning gives each task its own thread, so both can wait at the barrier together
			// instead of one waiting for a free pool thread.
			Task.WaitAll(Enumerable.Range(0, 2).Select(_ => Task.Factory.StartNew(() => dictionary.ContainsKey(new Key(bothInside)), TaskCreationOptions.LongRunning)).ToArray());
		}

		/// <summary>
		/// Key whose hashing, done inside the dictionary, waits until the other thread is inside too
		/// </summary>
		private sealed class Key
		{
			private readonly Barrier? m_bothInside;

			public Key(Barrier? bothInside)
			{
				m_bothInside = bothInside;
			}

			public override int GetHashCode()
			{
				// This returns once both threads arrive or ten seconds pass, ignoring a timeout,
				// and returns at once for a null barrier.
				m_bothInside?.SignalAndWait(TimeSpan.FromSeconds(10));
				return 0;
			}
		}
	}
}
