/*
 * Wraps the source's ajos() result in a ProcessingPipeline, registers a callback through hhy.bkeh
 * that hands each event plus Timing.wnt() to EventLog.aqze, reports priority 1, and disposes the
 * pipeline and both inherited resources.
 */
using System;

#region ResourceCache<T>

internal sealed class ResourceCache<T> : ResourceCacheBase<T> where T : unmanaged, IConstraint<T>
{
    private ProcessingPipeline<T> pipeline;

    #region Constructors (1)

    public ResourceCache(ItemSource<T> paragraph, ReadOptions layoutFactory, FilterContext settings, ReadContext bounds)
        : base(paragraph, layoutFactory, settings, bounds)
    {
        this.pipeline = new ProcessingPipeline<T>(settings, new WorkScheduler(), new ItemSource<T>[] { paragraph.ajos() });

        hhy.bkeh<T>(this.pipeline, cacheEvent => EventLog.aqze(cacheEvent, Timing.wnt()));
    }

    #endregion

    #region Properties (1)

    public override int Priority
    {
        get { return 1; }
    }

    #endregion

    #region Methods (1)

    protected override void Dispose3(bool disposing)
    {
        // Null-conditional calls skip whichever of the three objects was never set, and the
        // disposing argument is not consulted.
        this.pipeline?.Dispose();
        ((IDisposable)this.primaryResource)?.Dispose();
        ((IDisposable)this.secondaryResource)?.Dispose();
    }

    #endregion
}

#endregion
