/*
 * Base for disposable objects that also carry a start and end index. Dispose runs the subclass's
 * ReleaseResources at most once and then suppresses finalization.
 */
using System;

internal abstract class DisposableResource : IDisposable
{
    private bool disposed;
    private int startIndex;
    private int endIndex;

    protected DisposableResource() { }

    protected abstract void ReleaseResources();

    public abstract bool CanRelease();

    public int GetStartIndex()
    {
        return startIndex;
    }

    protected void SetStartIndex(int value)
    {
        startIndex = value;
    }

    public int GetEndIndex()
    {
        return endIndex;
    }

    protected void SetEndIndex(int value)
    {
        endIndex = value;
    }

    protected void DisposeCore(bool disposing)
    {
        // The flag turns repeated calls into no-ops. When disposing is false, only the flag is set
        // and nothing is released.
        if (!disposed)
        {
            if (disposing)
            {
                ReleaseResources();
            }

            disposed = true;
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
