/*
 * Reads one calendar event one logical line at a time until its end line. Property lines fill the
 * record, an alarm start hands the reader to ReminderParser to read one reminder, and any other
 * line raises a FormatException quoting that line.
 */
using System;
using System.IO;

#nullable disable

internal
sealed partial class CalendarEventReader : RecordReader<GemBox.Email.Calendar.Event>
{
	public CalendarEventReader(TextReader reader)
		: base(reader)
	{
	}


	private bool ProcessLine()
	{
		switch (this.ClassifyLine())
		{
			case CalendarToken.EventEnd:
				return false;

			case CalendarToken.Property:
				this.ParseProperty();
				return true;

			case CalendarToken.AlarmStart:
				this.record.Reminders.Add(ReminderParser.Read(this.reader));
				return true;

			default:
				throw new FormatException(StringPool.GetString(-1530290668) + this.currentLine + StringPool.GetString(-1530292807));
		}
	}

	public override GemBox.Email.Calendar.Event CreateRecord()
	{
		while (this.ReadLogicalLine())
		{
			if (!this.ProcessLine())
				return this.record;
		}

		// Reached when the input runs out before the event's end line.
		throw new EndOfStreamException(StringPool.GetString(-1530290609));
	}

	public static GemBox.Email.Calendar.Event Read(TextReader reader)
	{
		return new CalendarEventReader(reader).CreateRecord();
	}
}
