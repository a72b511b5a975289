/*
 * Holds print options around a PrintTicket, which stores the copy count; page range, queue, job
 * name and resolution live in fields, and the setters reject out-of-range values.
 */
#nullable disable
using System;
using System.IO;
using System.Printing;

internal sealed class PrintSettings
{
    private int pageStart;
    private string jobName;
    private readonly PrintTicket ticket;
    private afr queue;
    /// <summary>
    /// The page range defaults to start 0 with an open end at int.MaxValue.
    /// </summary>
    private int pageEnd = int.MaxValue;
    private double resolution = double.NaN;

    public PrintSettings() : this(null) { }

    public PrintSettings(Stream stream)
    {
        this.ticket = stream is null ? new PrintTicket() : new PrintTicket(stream);
    }

    internal PrintTicket GetTicket()
    {
        return this.ticket;
    }

    public int GetCopyCount()
    {
        // A ticket with no copy count reports 1.
        return this.GetTicket().CopyCount.GetValueOrDefault(1);
    }

    public void SetCopyCount(int value)
    {
        if (value < 1)
            throw new ArgumentOutOfRangeException(nameof(value), value, RangeFormatter.bqkq(1));
        this.GetTicket().CopyCount = value;
    }

    public afr GetQueue()
    {
        return this.queue;
    }

    public void SetQueue(afr value)
    {
        this.queue = value;
    }

    public int GetPageStart()
    {
        return this.pageStart;
    }

    public void SetPageStart(int value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(nameof(value), value, "Value must be greater than or equal to 0.");
        this.pageStart = value;
    }

    public int GetPageEnd()
    {
        return this.pageEnd;
    }

    public void SetPageEnd(int value)
    {
        // The end is checked only against the start set at this moment, so set the start before
        // the end.
        if (value < this.GetPageStart())
            throw new ArgumentOutOfRangeException(nameof(value), value, RangeFormatter.bqkq(this.GetPageStart()));
        this.pageEnd = value;
    }

    public string GetJobName()
    {
        // A null job name falls back to a fixed default name.
        return this.jobName ?? "Microsoft XPS Document Writer";
    }

    public void SetJobName(string value)
    {
        this.jobName = value;
    }

    public double GetResolution()
    {
        return this.resolution;
    }

    public void SetResolution(double value)
    {
        if (value <= 0)
            throw new ArgumentOutOfRangeException(nameof(value), value, RangeFormatter.bqkr(0));
        this.resolution = value;
    }

    internal double GetResolutionScale()
    {
        // Ratio of the resolution to 72: the NaN default uses 300, giving about 4.17, and a
        // resolution of 144 gives 2.
        return (this.resolution > 0 ? this.resolution : 300d) / 72d;
    }
}
