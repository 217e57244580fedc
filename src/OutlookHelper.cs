/*
 * Reads the default Outlook calendar and returns entries that are under way or start within a
 * given number of minutes. GetCalendarItems opens the session, takes the restricted item set from
 * GetCurrentMeetings, and copies each appointment into a CalendarEntry, with ExtractsUrls pulling
 * links from its body.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace CurrentOutlookMeetings
{
	public class OutlookHelper
	{
		
		//empty meetings start at January 1, 4501 and are skipped
		public List<CalendarEntry> GetCalendarItems(int allowedMinutesUntilStart)
		{
			Application oApp;
			Folder defaultCalendar;

			List<CalendarEntry> myMeetings = new List<CalendarEntry>();

			// Create the Outlook session.
			oApp = new Application();
			// Get the calendar folder.
			defaultCalendar = oApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar) as Folder;
			
			Items calendarItems = GetCurrentMeetings(defaultCalendar, allowedMinutesUntilStart);
			if(calendarItems != null)
			{
				foreach (Outlook.AppointmentItem appointmentItem in calendarItems)
				{
					if(appointmentItem.Start == new DateTime(4501, 1, 1) || appointmentItem.End == new DateTime(4501, 1, 1))
						continue;

					// Subject and Body fall back to empty strings, so ExtractsUrls always gets
					// text.
					CalendarEntry nextMeeting = new CalendarEntry {Title = appointmentItem.Subject ?? "",
						StartTime = appointmentItem.Start,
						EndTime = appointmentItem.End,
						Body = appointmentItem.Body ?? "",
						EmbeddedUrls = ExtractsUrls(appointmentItem.Body ?? "")
					};

					myMeetings.Add(nextMeeting);
				}
			}

			return myMeetings;
		}

		/// <summary>
		/// Returns null rather than an empty collection when nothing matches, so callers must check
		/// for null; an error from Outlook is passed on to the caller.
		/// </summary>
		private Items GetCurrentMeetings(Outlook.Folder folder, int allowedMinutesUntilStart)
		{
			string startMeeting;
			string endMeeting;

			// The "g" format gives the current culture's short date and time without seconds, and
			// the filter keeps overlapping items: with now 10:00 and 15 minutes it becomes Start
			// <= 10:15 AND End >= 10:00, matching a running 9:30–10:30 meeting and one at 10:10,
			// but not one at 10:20.
			startMeeting = DateTime.Now.ToString("g");
			endMeeting = DateTime.Now.AddMinutes(allowedMinutesUntilStart).ToString("g");


			var filter = "[Start] <= '"+ endMeeting + "' AND [End] >= '" + startMeeting + "'";
			try
			{
				var views = folder.Items;
				// Recurring meetings become single occurrences; Sort on [Start] comes before
				// Restrict because Outlook expands recurrences only in a start-sorted collection.
				views.IncludeRecurrences = true;
				views.Sort("[Start]");

				var restrictedItems = views.Restrict(filter);
	

				if (restrictedItems.Count > 0)
				{
					return restrictedItems;
				}
				return null;
			}
			catch
			{
				throw;
			}

		}

		private List<string> ExtractsUrls(string inputText)
		{
			System.Collections.Generic.List<string> urls = new System.Collections.Generic.List<string>();

			if(inputText == null)
				return urls;

			
			MatchCollection matches = Regex.Matches(inputText, @"(http|ftp|https):\/\/([\w\-_]+(?:(?:\.[\w\-_]+)+))([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?");
			foreach (Match m in matches)
			{
				urls.Add(m.Value);
			}

			return urls;
		}
	}

}
