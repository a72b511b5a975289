using System;
using System.Collections.Generic;

namespace GemBox.Email.Calendar
{
	public interface ICalendarItem
	{
		MailAddress Organizer { get; set; }

		string Name { get; set; }

		string Description { get; set; }

		string Location { get; set; }

		IList<string> Categories { get; }

		DateTime Start { get; set; }

		DateTime End { get; set; }

		Frequency Repeat { get; set; }

		DateTime RepeatUntil { get; set; }

		IList<MailAddress> Attendees { get; }
	}
}
