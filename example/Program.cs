/*
 * Reads key=value arguments into a checked dictionary and prints them. Two threads then query it
 * at once, and the first overlap report counted by Print stops both loops.
 */
using Epic.OnlineServices.Logging;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Epic.OnlineServices.Example
{
	internal static class Program
	{
		/// <summary>
		/// This is shared by both reading threads and the callback, hence the volatile read and the
		/// interlocked increment.
		/// </summary>
		private static int m_reports;

		private static void Main(string[] args)
		{
			Helper.AddStaticCallback("LogMessageFunc", new LogMessageFunc(Print));

			CheckedDictionary<string, BoxedData> values = new CheckedDictionary<string, BoxedData>();
			foreach (string arg in args)
			{
				// This splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c", and
				// no '=' gives a null value.
				string[] parts = arg.Split('=', 2);
				try
				{
					// A repeated key throws and is printed, keeping the first value.
					values.Add(parts[0], new BoxedData(parts.Length > 1 ? parts[1] : null));
				}
				catch (ArgumentException e)
				{
					Console.WriteLine(e.Message);
				}
			}
			Console.WriteLine($"Count: {values.Count}");
			foreach (KeyValuePair<string, BoxedData> entry in values)
			{
				Console.WriteLine($"{entry.Key}={entry.Value.Data}");
			}

			// This thread and another read at once until the first report, or at most ten million reads each.
			Thread reader = new Thread(() => Read(values));
			reader.Start();
			Read(values);
			reader.Join();
		}

		private static void Read(CheckedDictionary<string, BoxedData> values)
		{
			for (int i = 0; i < 10_000_000 && Volatile.Read(ref m_reports) == 0; i++)
			{
				values.ContainsKey("a");
			}
		}

		private static void Print(LogMessage message)
		{
			Interlocked.Increment(ref m_reports);
			Console.WriteLine($"{message.Level} {message.Category}: {message.Message.Split('\n')[0]}");
		}
	}
}
