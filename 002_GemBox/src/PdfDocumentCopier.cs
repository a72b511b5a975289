/*
 * Copies objects from a source PDF document into a target and keeps a map from each source
 * indirect object to its copy, so an object reached several times is copied only once.
 * CopyIndirect returns the mapped copy or calls CreateCopy, and it is passed to Clone and
 * CloneInto so that nested references are copied through it as well. Attach installs the copier in
 * the target's bozk slot, replacing any other copier, and subscribes to the source's bozu event.
 * That event, Detach or Dispose removes it again.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class PdfDocumentCopier : IIndexMapper, IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly PdfDocument source;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly PdfDocument target;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Dictionary<PdfIndirectObject, PdfIndirectObject> mappings =
        new Dictionary<PdfIndirectObject, PdfIndirectObject>();

    internal PdfDocumentCopier(PdfDocument document, PdfDocument contentDocument)
    {
        source = document;
        target = contentDocument;
    }

    public PdfDocument GetSource()
    {
        return source;
    }

    public PdfDocument GetTarget()
    {
        return target;
    }

    internal void MapObject(PdfBasicCollection sourceCollection, PdfBasicCollection targetCollection)
    {
        mappings[sourceCollection.GetIndirect()] = targetCollection.GetIndirect();
    }

    internal PdfBasicCollection CopyCollection(PdfBasicCollection collection)
    {
        return (PdfBasicCollection)CopyContainer((PdfBasicContainer)collection);
    }

    internal PdfBasicContainer CopyContainer(PdfBasicContainer container)
    {
        var parent = container.Parent;
        if (parent == null)
            return container.Clone(CopyIndirect);

        // A container held by an indirect object is copied by copying that object and taking the
        // copy's Value.
        if (parent.IsIndirect())
            return (PdfBasicContainer)CopyIndirect((PdfIndirectObject)(object)parent).Value;

        return container.Clone(CopyIndirect);
    }

    internal PdfIndirectObject CopyIndirect(PdfIndirectObject indirectObject)
    {
        return FindMapping(indirectObject) ?? CreateCopy(indirectObject);
    }

    internal PdfIndirectObject FindMapping(PdfIndirectObject indirectObject)
    {
        return mappings.TryGetValue(indirectObject, out var mapped) ? mapped : null;
    }

    internal void AddMapping(PdfIndirectObject sourceObject, PdfIndirectObject targetObject)
    {
        mappings[sourceObject] = targetObject;
    }

    PdfIndirectObject CreateCopy(PdfIndirectObject indirectObject)
    {
        var copy = new PdfIndirectObject();
        // The copy is mapped before its contents are cloned, so a reference cycle back to this
        // object resolves to the copy in progress instead of recursing.
        mappings[indirectObject] = copy;

        copy.CloneInto(indirectObject, CopyIndirect);

        return copy;
    }

    public void Attach()
    {
        if (GetTarget().bozk == this)
            return;

        GetTarget().bozk?.Detach();
        GetTarget().bozk = this;
        GetSource().bozu += OnSourceEvent;
    }

    public void Detach()
    {
        // Does nothing when another copier is installed on the target.
        if (GetTarget().bozk != this)
            return;

        GetSource().bozu -= OnSourceEvent;
        GetTarget().bozk = null;
    }

    public void Dispose()
    {
        Detach();
    }

    void OnSourceEvent(object sender, EventArgs e)
    {
        Detach();
    }

    /// <summary>
    /// Indices above 8388607 (2^23 - 1) are reduced modulo it, and then 8388607 times a multiplier
    /// from 1 to 254 is added, the multiplier coming from both documents' hash codes. For example,
    /// index 5 with multiplier 3 gives 25165826. The largest result, 255 * 8388607, still fits in
    /// an int. HashCode.Combine is seeded per process, so results can change between runs.
    /// </summary>
    internal int ComputeSeed(int index)
    {
        if (index > 8388607)
            index = index % 8388607;
        int offset = Math.Abs(HashCode.Combine(GetSource().GetHashCode(), GetTarget().GetHashCode())) % 254 + 1;
        index = index + offset * 8388607;
        return index;
    }

    int IIndexMapper.MapColorIndex(int index)
    {
        return ComputeSeed(index);
    }
}
