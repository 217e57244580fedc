/*
 * Plain data holder for one meeting: title, start and end times, body text and a list of URL
 * strings.
 */
using System;
using System.Collections.Generic;

namespace CurrentOutlookMeetings
{
	public class CalendarEntry
	{
		public string Title { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public string Body { get; set; }
		public List<string> EmbeddedUrls { get; set; }
	}
}
