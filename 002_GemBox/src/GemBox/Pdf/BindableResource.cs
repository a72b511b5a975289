/*
 * Keeps the three objects a derived resource is built with, plus a lookup that is created from the
 * options when the object is built, and exposes them to subclasses. Dispose goes through an
 * overridable release hook.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Pdf;

internal abstract partial class BindableResource<T> : IDisposable where T : unmanaged, ICacheKey<T> {

    protected BindableResource(emk d, gee f, dlr<T> coord) {
        vrl = d;
        vrn = coord;
        vro = f;

        vrm = bwz<T>.bojx.aabv(f);
    }

    protected emk GetHost() => vrl;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal fkc<T> Lookup {
        get => vrm;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected dlr<T> Reader {
        get => vrn;
    }

    protected gee GetOptions() => vro;

    public void Dispose() {
        ReleaseResources(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Does nothing here; derived types override it, and Dispose passes true.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing) {
    }
}
