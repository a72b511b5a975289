/*
 * Parses one alarm component from calendar text, reading logical lines until the alarm's end
 * token. Property lines are handed to the property parser, and any other token is a format error.
 * The trigger property is read either as an absolute date or as a duration before start.
 */
using GemBox.Email.Calendar;
using System;
using System.IO;

internal sealed partial class ReminderParser : RecordReader<Reminder>
{
	#region Constructors

	public ReminderParser(TextReader reader)
		: base(reader)
	{
	}

	#endregion

	#region Methods

	private bool NextReminderLine()
	{
		switch (ClassifyLine())
		{
			// End of component
			case CalendarToken.AlarmEnd:
				return false;

			// Property
			case CalendarToken.Property:
				ParsePropertyLines();
				return true;

			// Error - Wrong component type
			default:
				// Any token other than a property or the alarm's end is rejected, and the message
				// includes the line that caused it.
				throw new FormatException(StringPool.GetString(-1530308825) + currentLine + @"""");
		}
	}

	private void SetTriggerValue()
	{
		// When the parameter compares equal to "VALUE" while ignoring case, the trigger is read as
		// a date and no duration parse is tried.
		if (string.Equals(HeaderValueParser.GetParam(currentLine, StringPool.GetString(-1530293811)), "VALUE", StringComparison.OrdinalIgnoreCase))
			Component.TriggerDate = HeaderValueParser.GetDateTime(currentLine);
		else
		{
			try
			{
				// The parsed duration is negated, so a parsed value of minus 15 minutes is stored
				// as 15 minutes before start.
				Component.TriggerBeforeStart = HeaderValueParser.ParseDuration(currentLine).Negate();
			}
			catch (FormatException)
			{
				var parseSuccessful = false;

				try
				{
					Component.TriggerDate = HeaderValueParser.GetDateTime(currentLine);
				}
				catch (FormatException)
				{
					parseSuccessful = true;
				}

				// This runs when the date fallback has also failed; the bare throw then rethrows
				// the original duration FormatException.
				if (parseSuccessful)
					throw;
			}
		}
	}

	public override Reminder CreateRecord()
	{
		while (ReadLogicalLine())
		{
			if (!NextReminderLine())
				return Component;
		}

		// Running out of input before the alarm's end token counts as truncated data.
		throw new EndOfStreamException(StringPool.GetString(-1530308774));
	}

	public static Reminder Read(TextReader reader)
	{
		return new ReminderParser(reader).CreateRecord();
	}

	#endregion
}
