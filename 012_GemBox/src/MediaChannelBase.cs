/*
 * Abstract frame channel with a fixed capacity. Subclasses supply width, height, flags, frame
 * reads and writes, flushing, and attaching to an azo target.
 */
using SC = System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

internal abstract class MediaChannelBase
{
    /// <summary>
    /// Capacity is set only here. ReadCount starts at zero and is left for subclasses to update.
    /// </summary>
    protected internal MediaChannelBase(int capacity) : base() {
        this.Capacity = capacity;
    }

    protected internal int ReadCount;
    protected internal int Capacity;
    public abstract int GetWidth();
    public abstract int GetFlags();
    public abstract int ReadFrame(byte[] buffer, int offset, bool flag1, bool flag2, int count);
    public abstract int GetHeight();
    public abstract int WriteFrame(byte[] buffer, int offset, bool flag1, bool flag2, bool flag3);
    public abstract void Flush();
    public abstract void Attach(azo target);
}
