/*
 * Wraps a RowSource given at construction. Initialize calls xud(0) and awls on each worker. Drain,
 * unless atxr() is true, calls xud for every chunk index and then hands xtz to the caller.
 */
using System;

#nullable enable

namespace GemBox.Presentation {
        using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;

internal partial class Pipeline<T> : Stage, IDisposable
    where T : unmanaged, IBatchable<T>
{
    public ResultSet<T> Drain(CancellationToken ct)
    {
        if (!this.atxr())
        {
            // The float division is rounded up, so a bhuv() of 10 with xua 4 gives 3 chunks,
            // indices 0 to 2.
            var chunks = (int)Math.Ceiling(this.xtz.bhuv() / (float)xua);
            for (int j = 0; j < chunks; j++)
            {
                ct.ThrowIfCancellationRequested();
                this.xud(j);
            }
        }
        var d = this.xtz;
        // Clearing the field passes ownership to the caller, so Dispose no longer disposes the
        // returned set.
        this.xtz = null;
        return d;
    }

    public override void Initialize()
    {
        this.xud(0);
        foreach (Worker worker in xtv) worker.awls();
    }

    public Pipeline(RowSource source)
    {
        xtu = source;
    }

    public void Dispose()
    {
        if (xtv != null)
        {
            foreach (Worker element in xtv) element.Dispose();
        }
        this.xtx?.Dispose();
        this.xty?.Dispose();
        this.xtz?.Dispose();
    }
}
}
