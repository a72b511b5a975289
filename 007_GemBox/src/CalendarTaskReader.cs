internal sealed partial class CalendarTaskReader : RecordReader<GemBox.Email.Calendar.Task>
{
    /// <summary>
    /// Both this constructor and Read wrap a text reader; Read builds a reader and returns the
    /// single task parsed from the current position.
    /// </summary>
    public CalendarTaskReader(System.IO.TextReader textReader) : base(textReader)
    {
    }
    private bool ProcessLine()
    {
        switch (ClassifyLine())
        {
        case CalendarToken.TodoEnd:
            return false;
        case CalendarToken.Property:
            boa();
            return true;
        case CalendarToken.AlarmStart:
            // The nested alarm block is read from the same reader by ReminderParser, and its
            // result is appended to the Reminders of fyw.
            fyw.Reminders.Add(ReminderParser.Read(reader));
            return true;
        default:
            throw new System.FormatException(StringPool.GetString(-1530308825) + currentLine + StringPool.GetString(-1530292807));
        }
    }
    /// <summary>
    /// Loops over logical lines until ProcessLine reports the end token, then returns fyw; if input
    /// runs out first, EndOfStreamException is thrown.
    /// </summary>
    public override GemBox.Email.Calendar.Task CreateRecord()
    {
        while (ReadLogicalLine())
        {
            if (!ProcessLine())
            {
                return fyw;
            }
        }
        throw new System.IO.EndOfStreamException(StringPool.GetString(-1530308718));
    }
    public static GemBox.Email.Calendar.Task Read(System.IO.TextReader textReader)
    {
        return new CalendarTaskReader(textReader).CreateRecord();
    }
}
