/*
 * Command-line entry point that checks for a single integer argument giving minutes until start,
 * fetches matching calendar entries through OutlookHelper and prints them as indented JSON,
 * exiting with 1 on bad arguments and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace CurrentOutlookMeetings
{
	class Program
	{
		static int Main(string[] args)
		{
			if(args.Length != 1)
			{
				Console.WriteLine("\nActive meetings and meetings about to start are retrieved.");
				Console.WriteLine("Please specify the number of allowed minutes until the start of any meetings.\n");
				Console.WriteLine("Usage: GetActiveOutlookMeetings <allowed-minutes-before-start>");
				Console.WriteLine("  e.g. GetActiveOutlookMeetings 15\n");
				return 1;
			}

			int allowedMinutesUntilStart;
			// int.TryParse also accepts negative values, which move the window's end before the
			// current time.
			if(!int.TryParse(args[0], out allowedMinutesUntilStart))
			{
				Console.WriteLine("\nPlease specify a numeric value for the number of allowed minutes until the start of any meetings.\n");
				Console.WriteLine("Usage: GetActiveOutlookMeetings <allowed-minutes-before-start>");
				Console.WriteLine("  e.g. GetActiveOutlookMeetings 15\n");
				return 1;
			}

			var outlookHelper = new OutlookHelper();
			List<CalendarEntry> myCalendarEntries = outlookHelper.GetCalendarItems(allowedMinutesUntilStart);

			string jsonOutput = "";
			if (myCalendarEntries.Count() != 0)		//serialized empty list would be [], an empty string will be better for parsing
			{
				jsonOutput = JsonConvert.SerializeObject(myCalendarEntries, Formatting.Indented);
			}
			// The line is written even when empty, so a caller always has one line to read.
			Console.WriteLine(jsonOutput);


			return 0;
			
		}
	}
}
