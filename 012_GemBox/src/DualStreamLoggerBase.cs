/*
 * Writes level-tagged messages to two streams. Levels 0 and 1 go to the output writer and levels 2
 * and 3 to the error writer. Each message is prefixed with a resource string and wrapped to the
 * configured width by LineWrapper. Both writers auto-flush.
 */
using System;
using System.IO;
using System.Text;

/// <exclude />
internal abstract class DualStreamLoggerBase : MessageLoggerBase
{
    private StreamWriter? outputWriter;

    private readonly StreamWriter errorWriter;

    private readonly LineWrapper wrapper;

    protected DualStreamLoggerBase(System.IO.Stream output, System.IO.Stream error, int width)
    {
        StreamWriter outWriter;
        (outWriter = new StreamWriter(output, Encoding.UTF8)).AutoFlush = true;
        outputWriter = outWriter;
        StreamWriter errWriter;
        (errWriter = new StreamWriter(error, Encoding.UTF8)).AutoFlush = true;
        errorWriter = errWriter;
        wrapper = new LineWrapper(width);
    }

    /// <summary>
    /// Builds new writers over the given writers' base streams and encodings instead of using them,
    /// so text still buffered in the passed writers is not written here.
    /// </summary>
    protected DualStreamLoggerBase(StreamWriter output, StreamWriter error, int width)
    {
        StreamWriter outWriter;
        (outWriter = new StreamWriter(output.BaseStream, output.Encoding)).AutoFlush = true;
        outputWriter = outWriter;
        StreamWriter errWriter;
        (errWriter = new StreamWriter(error.BaseStream, error.Encoding)).AutoFlush = true;
        errorWriter = errWriter;
        wrapper = new LineWrapper(width);
    }

    public virtual void WriteMessage(int level, string message)
    {
        StreamWriter obj;
        string txt;
        // Any level outside 0 to 3 throws ArgumentException before anything is written.
        switch (level)
        {
            case 0:
                txt = StringResources.GetString(1104391759);
                obj = outputWriter!;
                break;
            case 1:
                txt = StringResources.GetString(1104391805);
                obj = outputWriter!;
                break;
            case 2:
                txt = StringResources.GetString(1104391778);
                obj = errorWriter;
                break;
            case 3:
                txt = StringResources.GetString(1104392092);
                obj = errorWriter;
                break;
            default:
                throw new ArgumentException(StringResources.GetString(1104392076) + level.ToString() + StringResources.GetString(1104392124));
        }

        wrapper.WrapText(obj, 0, txt.Length, txt + message);
        obj.Flush();
    }

    /// <summary>
    /// Writes only to the output stream, passing the caller's start and length to the wrapper.
    /// </summary>
    public virtual void WriteWrapped(string text, int start, int length)
    {
        wrapper.WrapText(outputWriter!, start, length, text);
    }

    /// <summary>
    /// Flushes only the output writer; the error writer is flushed after each message instead.
    /// </summary>
    public virtual void Flush()
    {
        outputWriter!.Flush();
    }
}
