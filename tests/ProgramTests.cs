/*
 * Runs the program's entry point end to end against a temporary JSON calendar, which it finds
 * through the OUTLOOK_CALENDAR variable, and captures the exit code and console output. The tests
 * check that only meetings running now or starting within the given minutes appear, ordered by
 * start. Bad arguments must print usage and return 1.
 */
using System;
using System.IO;
using System.Linq;
using CurrentOutlookMeetings;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CurrentOutlookMeetings.Tests
{
	public class ProgramTests
	{
		// Writes the calendar from (subject, start, end, body) rows, with times in minutes from now,
		// an end of double.MaxValue standing for 4501-01-01, then runs the program's entry point and
		// returns its exit code and output.
		private static (int, string) Run(string[] args, params (string, double, double, string)[] meetings)
		{
			string path = Path.GetTempFileName();
			// Each call reads DateTime.Now again and writes local time in the sortable format with
			// no offset.
			Func<double, string> at = minutes => DateTime.Now.AddMinutes(minutes).ToString("s");
			File.WriteAllText(path, new JArray(meetings.Select(m => new JObject {
				["Subject"] = m.Item1,
				["Start"] = at(m.Item2),
				["End"] = m.Item3 == double.MaxValue ? "4501-01-01T00:00:00" : at(m.Item3),
				["Body"] = m.Item4 })).ToString());
			// The variable is process-wide and is not cleared afterwards; the next Run overwrites
			// it.
			Environment.SetEnvironmentVariable("OUTLOOK_CALENDAR", path);
			var output = new StringWriter();
			TextWriter original = Console.Out;
			Console.SetOut(output);
			try
			{
				// The cast assumes Main returns int. Exceptions thrown inside Main arrive wrapped
				// in TargetInvocationException.
				int code = (int) typeof(OutlookHelper).Assembly.EntryPoint.Invoke(null, new object[] { args });
				return (code, output.ToString());
			}
			finally
			{
				// Runs even when the entry point throws, so later output is not swallowed.
				Console.SetOut(original);
				File.Delete(path);
			}
		}

		[Fact]
		public void PrintsRunningAndUpcomingMeetingsInStartOrder()
		{
			// Window of 15 minutes: Upcoming starts in 10 and qualifies, Later starts in 120 and
			// does not, Ended is over, and Placeholder is excluded despite running.
			var (code, output) = Run(new[] { "15" },
				("Upcoming", 10, 40, null),
				("Running", -20, 20, "Join https://meet.example.com/r?id=7 or ftp://files.example.org/agenda, not http://localhost/x"),
				("Later", 120, 180, null),
				("Ended", -120, -60, null),
				("Placeholder", -10, double.MaxValue, null));

			Assert.Equal(0, code);
			JArray meetings = JArray.Parse(output);
			Assert.Equal(new[] { "Running", "Upcoming" }, meetings.Select(m => (string) m["Title"]));
			// Only the two body URLs are expected, in body order; the localhost link is not.
			Assert.Equal(new[] { "https://meet.example.com/r?id=7", "ftp://files.example.org/agenda" }, meetings[0]["EmbeddedUrls"].Select(u => (string) u));
			// A null body comes back as an empty string.
			Assert.Equal("", (string) meetings[1]["Body"]);
			Assert.Empty(meetings[1]["EmbeddedUrls"]);
		}

		[Fact]
		public void PrintsAnEmptyLineWhenNoMeetingIsInTheWindow()
		{
			var (code, output) = Run(new[] { "15" }, ("Later", 120, 180, null));

			Assert.Equal(0, code);
			// No match prints only a newline, not an empty JSON array.
			Assert.Equal(Environment.NewLine, output);
		}

		[Theory]
		[InlineData()]
		[InlineData("abc")]
		public void PrintsUsageAndFailsOnABadArgument(params string[] args)
		{
			var (code, output) = Run(args);

			Assert.Equal(1, code);
			Assert.Contains("Usage: GetActiveOutlookMeetings <allowed-minutes-before-start>", output);
		}
	}
}
