/*
 * Holds a backing stream together with optional companions: a cross-reference parser, protection
 * settings, a chain of data nodes, a stream filter and the uyh values dictionary. Callers set the
 * companions one by one through the setters. Release, which the explicit Dispose also calls, tears
 * them down in a fixed order: the filter first, then each node cursor, then the parser options,
 * and finally the stream if asked.
 */
using System;
using System.Diagnostics;

internal sealed partial class ResourceWrapper : IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CrossReferenceParser xref;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ProtectionSettings dictionary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataNode readStream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IStreamFilter filter;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BackingStream baseStream;

    internal ResourceWrapper(
        BackingStream stream) {
        SetBaseStream(stream);
    }

    public BackingStream GetBaseStream() {
        return baseStream;
    }

    private void SetBaseStream(
        BackingStream stream) {
        baseStream = stream;
    }

    internal CrossReferenceParser GetXref() {
        return xref;
    }

    internal bool HasXref() {
        return xref != null;
    }

    internal void SetXref(
        CrossReferenceParser value) {
        xref = value;
    }

    public ProtectionSettings GetDictionary() {
        return dictionary;
    }

    internal bool HasDictionary() {
        return dictionary != null;
    }

    internal void SetDictionary(
        ProtectionSettings value) {
        dictionary = value;
    }

    public DataNode GetReadStream() {
        // While the node is still reading, its pending work is finished before the node is handed
        // out; readStream must be set before this is called.
        if (readStream.State() == AccessMode.Reading) {
            readStream.FinishPending();
        }

        return readStream;
    }

    internal void SetReadStream(
        DataNode value) {
        readStream = value;
    }

    internal PdfDictionary GetValues() {
        return uyh;
    }

    internal IStreamFilter GetFilter() {
        return filter;
    }

    internal void SetFilter(
        IStreamFilter value) {
        filter = value;
    }

    internal void SetValuesAndFilter(
        PdfDictionary values,
        IStreamFilter value) {
        uyh = values;
        filter = value;
    }

    /// <summary>
    /// A stream that can neither read nor write counts as detached, which makes Release do nothing.
    /// </summary>
    internal bool IsDetached() {
        return !GetBaseStream().CanRead && !GetBaseStream().CanWrite;
    }

    public void Release(
        bool disposeStream) {
        if (IsDetached()) {
            return;
        }

        filter?.Dispose();

        // Goes through GetReadStream so that a node still reading is finished before its cursors
        // are touched.
        DataNode node = (readStream != null) ? GetReadStream() : null;
        {
            while (node != null) {
                node.GetCursor().bqek();

                // The walk follows Next only while the current node reports IsExpanding, so it
                // stops at the first node that does not.
                var next = node.IsExpanding() ? node.Next : null;
                node = next;
            }
        }

        // Skips the parser step when no parser was set.
        xref?.GetOptions().bcsi();

        // With false, the base stream stays open for the caller; the explicit Dispose always
        // passes true.
        if (disposeStream) {
            GetBaseStream().Dispose();
        }
    }

    public override string ToString() {
        return GetBaseStream().ToString();
    }

    void IDisposable.Dispose() {
        Release(true);
    }
}
