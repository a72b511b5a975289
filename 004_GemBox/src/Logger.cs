/*
 * Writes lines stamped with local time in 24-hour format to the given TextWriter; a null writer
 * silences Log, and LogVerbose always discards its message.
 */
using System;
using System.IO;

internal sealed class Logger
{
    private readonly TextWriter logWriter;
    public Logger(TextWriter logWriter)
    {
        this.logWriter = logWriter;
    }

    public TextWriter GetWriter()
    {
        return this.logWriter;
    }

    public void Log(string message)
    {
        var writer = this.GetWriter();
        if (writer == null) return;
        writer.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}");
    }

    public void LogVerbose(string message)
    {
    }
}
