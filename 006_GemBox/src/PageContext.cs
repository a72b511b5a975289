/*
 * Stores a handler, an option set, an enabled flag and a snapshot factory behind get and set
 * pairs, and builds snapshots and HoldPosition actors from this context.
 */
using System;

#pragma warning disable 1591

internal partial class PageContext : Component
{
    public PageContext()
    {
    }

    public RequestHandler GetHandler()
    {
        return aarf;
    }

    public void SetHandler(RequestHandler handler)
    {
        aarf = handler;
    }

    public OptionSet GetOptions()
    {
        return aarg;
    }

    public void SetOptions(OptionSet options)
    {
        aarg = options;
    }

    public bool IsEnabled()
    {
        return aarh;
    }

    public void SetEnabled(bool enabled)
    {
        aarh = enabled;
    }

    public Context CreateSnapshot()
    {
        // With no factory set, each call returns a new default Context instead of invoking a null
        // delegate.
        if (aare == null)
        {
            return new Context();
        }
        return aare();
    }

    public void SetSnapshotFactory(Func<Context> factory)
    {
        aare = factory;
    }

    public override Actor __n853f26742d297aaba80ce493()
    {
        return new HoldPosition(this);
    }
}
