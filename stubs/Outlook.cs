// Stands in for Outlook and its interop assembly, which can't be had here: the default calendar is
// the JSON array of appointments in the file that OUTLOOK_CALENDAR names, empty when it is unset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlDefaultFolders
	{
		olFolderCalendar = 9
	}

	public class AppointmentItem
	{
		public string Subject { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public string Body { get; set; }
	}

	public class Application
	{
		public NameSpace Session { get; } = new NameSpace();
	}

	public class NameSpace
	{
		public Folder GetDefaultFolder(OlDefaultFolders folderType)
		{
			string path = Environment.GetEnvironmentVariable("OUTLOOK_CALENDAR");
			List<AppointmentItem> appointments = string.IsNullOrEmpty(path)
				? new List<AppointmentItem>()
				: JsonSerializer.Deserialize<List<AppointmentItem>>(File.ReadAllText(path));
			return new Folder { Items = new Items(appointments) };
		}
	}

	public class Folder
	{
		public Items Items { get; set; }
	}

	public class Items : IEnumerable
	{
		private List<AppointmentItem> appointments;

		public Items(IEnumerable<AppointmentItem> appointments)
		{
			this.appointments = appointments.ToList();
		}

		/// <summary>
		/// Stored but ignored in this stub, while Outlook, when it is true, expands recurring
		/// appointments into their single occurrences.
		/// </summary>
		public bool IncludeRecurrences { get; set; }

		public int Count => appointments.Count;

		public void Sort(string property)
		{
			var info = typeof(AppointmentItem).GetProperty(property.Trim('[', ']'));
			appointments = appointments.OrderBy(a => info.GetValue(a)).ToList();
		}

		// Keeps the items that meet every "[Property] <= 'date'" or ">=" clause joined by AND.
		public Items Restrict(string filter)
		{
			// Only <= and >= clauses joined by AND are parsed here and anything else throws,
			// whereas Outlook's Restrict also accepts other comparisons and OR.
			IEnumerable<AppointmentItem> result = appointments;
			foreach (string clause in Regex.Split(filter, " AND "))
			{
				Match m = Regex.Match(clause.Trim(), @"^\[(\w+)\] (<=|>=) '([^']*)'$");
				if (!m.Success)
					throw new ArgumentException("Cannot parse the filter: " + clause);
				var info = typeof(AppointmentItem).GetProperty(m.Groups[1].Value);
				DateTime bound = DateTime.Parse(m.Groups[3].Value, CultureInfo.CurrentCulture);
				bool atMost = m.Groups[2].Value == "<=";
				result = result.Where(a => atMost ? (DateTime) info.GetValue(a) <= bound : (DateTime) info.GetValue(a) >= bound);
			}
			return new Items(result);
		}

		public IEnumerator GetEnumerator()
		{
			return appointments.GetEnumerator();
		}
	}
}
