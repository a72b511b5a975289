/*
 * Serializes a Calendar object into iCalendar text by walking it from the top down. WriteCalendar
 * emits fixed header lines, the calendar's own record lines, then every event and task. Each event
 * and task writes its own opening and closing lines from StringPool, with its reminders nested
 * inside. All output goes through the single IContentLineWriter given to the constructor, and each
 * property line is built by ICalendarWriter helpers. The static overload connects a UTF-8
 * StreamWriter to a LineWrapWriter and flushes when done; it does not dispose the writer, so the
 * caller's stream stays open.
 */
using System;
using System.IO;
using System.Text;
using GemBox.Email;
using GemBox.Email.Calendar;
using GemBox.Email.Mime;

internal sealed class CalendarWriter
{
	private readonly IContentLineWriter _lineWriter;

	public CalendarWriter(IContentLineWriter data)
	{
		_lineWriter = data;
	}

	/// <summary>
	/// Writes every string the record yields, in order. The calendar, each event, each task and
	/// each reminder call this right after their own leading lines, so these strings land inside
	/// the right block.
	/// </summary>
	private void WriteRecordLines(RecordBase data)
    {
        foreach (string text in data.__nd19702abd029312ac2369130())
            _lineWriter.WriteWrapped(text);
	}

	/// <summary>
	/// Writes the properties that events and tasks share, and skips any whose value means "unset".
	/// A string that is null, a Start of DateTime.MinValue, or a Repeat of None or Unsupported
	/// writes nothing. Categories and Attendees write one line per entry, so an empty collection
	/// adds no lines. The cast through object lets an interface-typed item be cast to the
	/// RecordBase class; it throws InvalidCastException if the item is not one.
	/// </summary>
	private void WriteItemProperties(ICalendarItem item)
	{
		// VEVENT and VTODO: UID, DTSTAMP.
		var uid = ICalendarWriter.BuildUidLine((RecordBase)(object)item);
		// The UID builder can return null, and then the line is left out; DTSTAMP below follows
		// the same rule.
		if (uid != null)
			_lineWriter.WriteWrapped(uid);

		var dtstamp = ICalendarWriter.BuildDtstampLine((RecordBase)(object)item);
		if (dtstamp != null)
			_lineWriter.WriteWrapped(dtstamp);

		// VEVENT and VTODO: SUMMARY.
		if (item.Name != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Summary, item.Name, null));

		// VEVENT and VTODO: DESCRIPTION.
		if (item.Description != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Description, item.Description, null));

		// VEVENT and VTODO: LOCATION.
		if (item.Location != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Location, item.Location, null));

		// VEVENT and VTODO: ORGANIZER.
		if (item.Organizer != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildAddressLine(ZoneValue.Organizer, item.Organizer));

		// VEVENT: DTSTART; VTODO: DTSTART.
		if (item.Start != DateTime.MinValue)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDateLine(ZoneValue.Dtstart, item.Start, null));

		// VEVENT and VTODO: RRULE.
		if (item.Repeat != Frequency.Unsupported && item.Repeat != Frequency.None)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildRruleLine(item.Repeat, item.RepeatUntil));

		// VEVENT and VTODO: CATEGORIES.
		foreach (var category in item.Categories)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Categories, category, null));

		// VEVENT and VTODO: ATTENDEE.
		foreach (var attendee in item.Attendees)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildAddressLine(ZoneValue.Attendee, attendee));
	}

	/// <summary>
	/// Writes one event between an opening and a closing line. In between go the record lines, the
	/// shared properties, then the event-only DTEND and STATUS, and finally each reminder as a
	/// nested block, so the reminders sit inside the event.
	/// </summary>
	private void WriteEvent(Event item)
	{
		_lineWriter.WriteWrapped(StringPool.GetString(-1530293916));

		WriteRecordLines(item);

		WriteItemProperties(item);

		// VEVENT only: DTEND.
		if (item.End != DateTime.MinValue)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDateLine(ZoneValue.Dtend, item.End, null));

		// VEVENT only: STATUS
		if (item.Status != EventStatus.None)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildEnumLine<EventStatus>(ZoneValue.Status, item.Status));

		// VEVENT only: VALARM.
		foreach (var reminder in item.Reminders)
			WriteReminder(reminder);

		_lineWriter.WriteWrapped(StringPool.GetString(-1530293897));
	}

	/// <summary>
	/// Writes one task in the same frame as an event, with DUE, STATUS and COMPLETED skipped when
	/// unset. PRIORITY and PERCENT-COMPLETE are always written, even when they are 0. They are
	/// formatted with the invariant culture so the digits do not change with the current locale.
	/// </summary>
	private void WriteTask(Task item)
	{
		_lineWriter.WriteWrapped(StringPool.GetString(-1530293888));

		WriteRecordLines(item);

		WriteItemProperties(item);

		// VTODO only: DUE.
		if (item.Deadline != DateTime.MinValue)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDateLine(ZoneValue.Due, item.Deadline, null));

		// VTODO only: STATUS.
		if (item.Status != TaskStatus.None)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildEnumLine<TaskStatus>(ZoneValue.Status, item.Status));

		// VTODO only: COMPLETED.
		if (item.Completed != DateTime.MinValue)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDateLine(ZoneValue.Completed, item.Completed, null));

		// VTODO only: PRIORITY.
		_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Priority, item.Priority.ToString(System.Globalization.CultureInfo.InvariantCulture), null));

		// VTODO only: PERCENT-COMPLETE.
		_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.PercentComplete, item.PercentComplete.ToString(System.Globalization.CultureInfo.InvariantCulture), null));

		// VTODO only: VALARM.
		foreach (var reminder in item.Reminders)
			WriteReminder(reminder);

		_lineWriter.WriteWrapped(StringPool.GetString(-1530293870));
	}

	/// <summary>
	/// Writes one reminder block. A TriggerBeforeStart is negated so that an offset of 15 minutes
	/// is written as a duration of minus 15 minutes, that is, before the start. ACTION is written
	/// on every call. If both TriggerDate and TriggerBeforeStart are set, two TRIGGER lines result.
	/// </summary>
	private void WriteReminder(Reminder item)
	{
		_lineWriter.WriteWrapped(StringPool.GetString(-1530293854));

		WriteRecordLines(item);

		// VALARM: SUMMARY.
		if (item.Name != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Summary, item.Name, null));

		// VALARM: DESCRIPTION.
		if (item.Description != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.Description, item.Description, null));

		// VALARM: TRIGGER with a date value.
		if (item.TriggerDate != null)
		{
            // The parameter built from these two pooled strings is attached only to the date-form
            // TRIGGER line.
            var valueParameter = ICalendarWriter.FormatParameter(StringPool.GetString(-1530293811), StringPool.GetString(-1530293823));
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDateLine(ZoneValue.Trigger, item.TriggerDate.Value, new string[] { valueParameter }));
		}

		// VALARM: TRIGGER.
		if (item.TriggerBeforeStart != null)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildDurationLine(ZoneValue.Trigger, item.TriggerBeforeStart.Value.Negate()));

		// VALARM: ACTION.
		_lineWriter.WriteWrapped(ICalendarWriter.BuildEnumLine<ReminderAction>(ZoneValue.Action, item.ReminderAction));

		// VALARM: ATTENDEE.
		foreach (var attendee in item.ReminderAttendees)
			_lineWriter.WriteWrapped(ICalendarWriter.BuildAddressLine(ZoneValue.Attendee, attendee));

		_lineWriter.WriteWrapped(StringPool.GetString(-1530293807));
	}

	/// <summary>
	/// Writes the whole calendar between an opening and a closing line. The version, product and
	/// internal-ID lines always come first, METHOD follows only when it is specified, and then come
	/// the record lines, all events, and after them all tasks.
	/// </summary>
	public void WriteCalendar(Calendar cal)
    {
        _lineWriter.WriteWrapped(StringPool.GetString(-1530293790));

        _lineWriter.WriteWrapped(ICalendarWriter.BuildVersionLine());
        _lineWriter.WriteWrapped(ICalendarWriter.BuildProdidLine());

        // Internal ID.
        _lineWriter.WriteWrapped(ICalendarWriter.BuildLine(ZoneValue.XGbeCalendarid, cal.gru().ToString(), null));

        // VCALENDAR: METHOD.
        if (cal.Method != CalendarMethod.Unspecified)
            _lineWriter.WriteWrapped(ICalendarWriter.BuildEnumLine<CalendarMethod>(ZoneValue.Method, cal.Method));

        // The calendar's own record lines sit after the header and METHOD lines and before the
        // first event or task block.
        WriteRecordLines(cal);

        foreach (var item in cal.Events)
            WriteEvent(item);

        foreach (var item in cal.Tasks)
            WriteTask(item);

        _lineWriter.WriteWrapped(StringPool.GetString(-1530290680));
    }

    /// <summary>
    /// Flush pushes the buffered text into the stream before returning. Without it, the text could
    /// stay inside the StreamWriter, which is never disposed here.
    /// </summary>
    public static void WriteCalendar(Calendar calendar, Stream stream)
    {
        var streamWriter = new StreamWriter(stream, Encoding.UTF8);
        var writer = new CalendarWriter(new LineWrapWriter(streamWriter));
        writer.WriteCalendar(calendar);
        streamWriter.Flush();
    }
}
