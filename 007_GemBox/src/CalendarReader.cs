/*
 * Parses calendar text line by line into a GemBox calendar record, building on RecordReader's
 * ReadLogicalLine, currentLine and ClassifyLine. CreateRecord reads logical lines until input ends
 * and dispatches each one through ProcessLine. ProcessLine stores properties, hands event and
 * to-do blocks to their own readers, and skips free/busy, time zone and journal blocks.
 * ReadCalendarId makes a shorter pass that stops at the first line that is neither a calendar
 * start nor a property. The static helpers wrap a stream in a UTF-8 StreamReader.
 */
using System;
using System.IO;

sealed partial class CalendarReader : RecordReader<GemBox.Email.Calendar.Calendar>
{
    public CalendarReader(TextReader reader) : base(reader) { }

    /// <summary>
    /// The event and to-do readers are given the shared reader, so reading resumes wherever they
    /// leave it before CreateRecord fetches the next line.
    /// </summary>
    private void ProcessLine()
    {
        switch (ClassifyLine())
        {
            case CalendarToken.CalendarStart:
            case CalendarToken.CalendarEnd:
                break;
            case CalendarToken.Property:
                ReadProperty();
                break;
            case CalendarToken.EventStart:
                record.Events.Add(CalendarEventReader.Read(reader));
                break;
            case CalendarToken.TodoStart:
                record.Tasks.Add(CalendarTaskReader.Read(reader));
                break;
            case CalendarToken.FreeBusyStart:
                ReadUntil(CalendarToken.FreeBusyEnd);
                break;
            case CalendarToken.TimezoneStart:
                ReadUntil(CalendarToken.TimezoneEnd);
                break;
            case CalendarToken.JournalStart:
                ReadUntil(CalendarToken.JournalEnd);
                break;
            case CalendarToken.AlarmStart:
                throw new FormatException(StringPool.GetString(-1530294031));
            // Any token not handled above aborts parsing with a FormatException whose message
            // includes the offending line.
            default:
                throw new FormatException(StringPool.GetString(-1530293938) + currentLine + StringPool.GetString(-1530292807));
        }
    }

    public override GemBox.Email.Calendar.Calendar CreateRecord()
    {
        // The loop ends when ReadLogicalLine leaves currentLine null, which marks the end of
        // input.
        ReadLogicalLine();
        while (currentLine != null)
        {
            ProcessLine();
            ReadLogicalLine();
        }

        return record;
    }

    /// <summary>
    /// Scans only the leading lines. Calendar-start lines are skipped, and properties are checked
    /// for the calendar id zone value. The first other token, such as an event start, ends the
    /// search with null, and so does reaching the end of input.
    /// </summary>
    public Guid? ReadCalendarId()
    {
        ReadLogicalLine();
        while (currentLine != null)
        {
            var token = ClassifyLine();
            if (token != CalendarToken.CalendarStart)
            {
                if (token == CalendarToken.Property)
                {
                    if (HeaderValueParser.ParseZoneValue(currentLine) == ZoneValue.XGbeCalendarid)
                    {
                        // The unescaped value must be a GUID string, otherwise the Guid
                        // constructor throws a FormatException.
                        return new Guid(HeaderValueParser.GetUnescapedValue(currentLine));
                    }
                }
                else
                {
                    return null;
                }
            }

            ReadLogicalLine();
        }

        return null;
    }

    public static GemBox.Email.Calendar.Calendar ReadCalendar(Stream stream)
    {
        // Disposing the StreamReader also disposes the caller's stream.
        using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
        {
            return new CalendarReader(reader).CreateRecord();
        }
    }

    public static Guid? ReadCalendarId(Stream stream)
    {
        using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
        {
            return new CalendarReader(reader).ReadCalendarId();
        }
    }
}
