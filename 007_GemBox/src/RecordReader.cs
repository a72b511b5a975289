/*
 * Base for readers that fill one shared record from a text stream. ReadLogicalLine yields
 * non-empty lines with their continuation lines joined, and ReadUntil copies lines into the record
 * until one classifies as the given token.
 */
using System.IO;

internal abstract class RecordReader<TRecord> where TRecord : RecordBase, new()
{
    protected readonly TextReader reader;

    protected readonly TRecord record;

    protected string currentLine;
    public abstract TRecord CreateRecord();

    internal RecordReader(TextReader reader)
    {
        this.reader = reader;
        record = new TRecord();
    }

    /// <summary>
    /// Skips blank lines, then appends each following line that starts with a tab or space, minus
    /// that first character; returns false at end of stream.
    /// </summary>
    protected bool ReadLogicalLine()
    {
        currentLine = string.Empty;
        while (currentLine?.Length == 0)
        {
            currentLine = reader.ReadLine();
        }
        while (reader.Peek() == 9 || reader.Peek() == 32)
        {
            reader.Read();
            currentLine += reader.ReadLine();
        }
        return currentLine?.Length > 0;
    }

    protected CalendarToken ClassifyLine()
    {
        return CalendarComponentParser.ParseComponentKind(currentLine);
    }

    protected void ReadUntil(CalendarToken token)
    {
        AddLine(currentLine);
        while (ReadLogicalLine())
        {
            AddLine(currentLine);
            if (ClassifyLine() == token)
            {
                return;
            }
        }
        // Reached only when the stream ends before a line with the requested token appears.
        throw new EndOfStreamException(StringPool.GetString(-1530294055));
    }

    protected void AddLine(string line)
    {
        TRecord target = record;
        target.__nd19702abd029312ac2369130().Add(line);
    }

}
