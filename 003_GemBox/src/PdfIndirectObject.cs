/*
 * Represents a PDF indirect object. Its content is loaded on demand through the document context,
 * and its generation number comes from the cross-reference entry or from a cached value.
 * cachedGeneration uses -1 for "not cached", non-negative values for a cached generation, and
 * int.MinValue as a marker set by SetIndirectLength that makes IsEmpty return false. SetContent
 * replaces content with surrounding notifications and detaches an old stream. AssignContent is the
 * bare path used for new objects built by Create and Map. Map builds a copy by remapping the
 * generation and transforming the resolved content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

[DebuggerTypeProxy(typeof(PdfIndirectObjectDebugView))]
internal sealed class PdfIndirectObject : ICollectionItem
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Value2 content;
    private PdfCrossReference crossReference;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal OwnedItemCollection ownedItems;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int cachedGeneration = -1;

    internal PdfIndirectObject() { }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfCrossReference CrossReference { get => crossReference; private set => crossReference = value; }

    public static PdfIndirectObject CreateEmpty() => Create(Value2.GetNull());
    public static PdfIndirectObject Create(Value2 a)
    {
        PdfIndirectObject res = new();
        res.AssignContent(a);
        return res;
    }

    public override PdfObjectType GetObjectType() => PdfObjectType.IndirectObject;

    internal override bool IsDirect() => false;

    internal override bool IsIndirect() => true;

    public CellPosition GetObjectId() => CrossReference?.brnw() ?? CellPosition.Empty;

    internal bool HasNoCrossReference() => CrossReference is null;
    internal bool HasContent() => content is not null;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Value2 Content => content;

    internal override ICollectionItem ParentObject
    {
        get => base.ParentObject;
        private protected set
        {
            base.ParentObject = value;

            if (content?.IsEmpty() == true)
                czfi((ICollectionItem)content);
        }
    }

    public Value2 ResolveContent()
    {
        EnsureContent();
        return content;
    }

    public void SetContent(Value2 a)
    {
        // czfh runs before validation and czfe after the swap, so the two calls bracket the
        // change. The old content is detached from its stream and released through czfk before the
        // new content is attached.
        czfh();
        ValidateContent(a);
        if (content is not null)
        {
            DetachStream(false);
            czfk(content);
        }

        content = a;
        czfj(a);
        czfe();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override string DebuggerDisplayValue => GetObjectId().ToString() + (content != null ? StringTable.GetLabel(-535622646) + content.DebuggerDisplayValue : string.Empty);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd DocumentContext => detw?.Parent?.ddye;

    internal int GetGeneration()
    {
        // Streams, and objects whose id column is above 0, report generation 0. Otherwise a cached
        // value is used before the cross-reference lookup, and a missing or non-entry slot yields
        // 0.
        if (content?.GetUnderlying() == PdfObjectType.Stream || GetObjectId().GetColumn() > 0)
            return 0;
        else if (HasCachedGeneration())
            return cachedGeneration;
        else
        {
            var w = CrossReference?.broa() ?? -1;

            return w >= 0 && CrossReference.degh.cyzz()[w] is PdfCrossReferenceEntry b ? b.afug() : 0;
        }
    }

    internal void SetCachedGeneration(int a) => cachedGeneration = a;

    internal bool HasCachedGeneration() => cachedGeneration >= 0;

    /// <summary>
    /// The int.MinValue marker makes this false even though GetGeneration then skips the cache and
    /// reads the cross-reference.
    /// </summary>
    internal bool IsEmpty() => cachedGeneration != int.MinValue && GetGeneration() == 0;

    internal void SetIndirectLength(bool a)
    {
        // With a true, only an uncached state is marked. With a false, a cached 0 is also
        // replaced: for example, cachedGeneration 0 becomes int.MinValue, while 3 stays 3.
        if (a)
        {
            if (cachedGeneration < 0)
                cachedGeneration = int.MinValue;
        }
        else
        {
            if (cachedGeneration <= 0)
                cachedGeneration = int.MinValue;
        }
    }

    internal void SetCrossReference(PdfCrossReference a)
    {
        if (a is null)
        {
            DetachStream(true);
            // Before the reference is dropped, its entry's generation is copied into the cache so
            // GetGeneration can still answer afterwards. This must happen before the assignment
            // below.
            if (!HasCachedGeneration() && CrossReference is not null && !CrossReference.brnx())
            {
                var w = CrossReference.broa();
                if (w >= 0 && CrossReference.degh.cyzz()[w] is PdfCrossReferenceEntry b)
                    cachedGeneration = b.afug();
                else
                    ClearCachedGeneration();
            }
        }
        else if (!a.brnx())
            ClearCachedGeneration();

        CrossReference = a;
    }

    internal void ClearCachedGeneration() => cachedGeneration = -1;

    internal void EnsureContent()
    {
        // Content is loaded on first use. ResolveContent relies on czac to fill content before
        // returning it.
        if (content is null)
            DocumentContext.deuv.czac(this);
    }

    private void DetachStream(bool a)
    {
        if (content is Value2 b && b.GetUnderlying() == PdfObjectType.Stream)
        {
            var c = (ExpressionBase)b;
            c.deuy.axku(c, a);
        }
    }

    internal void AssignContent(Value2 a)
    {
        ValidateContent(a);
        content = a;
        czfj(a);
    }

    private protected override void ValidateContent([NotNull] Value2? a)
    {
        base.ValidateContent(a);

        // Indirect content is rejected with an ArgumentException after the base checks, so an
        // indirect object never wraps another indirect value.
        if (a.IsIndirect())
            throw new ArgumentException(StringTable.GetLabel(-535548638), StringTable.GetLabel(-535548791));
    }

    private protected override IEnumerator<Value2> EnumerateChildren(bool a)
    {
        // With a true, children are resolved, which may trigger loading. Otherwise only content
        // that is already loaded is yielded, and an unloaded object yields nothing.
        if (a)
            yield return ResolveContent();

        else if (content is not null)
            yield return content;
    }

    public PdfIndirectObject Map(Func<PdfIndirectObject, Value2> a)
    {
        ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535548796));
        PdfIndirectObject res = new();
        res.InitializeMapping(this, a);
        return res;
    }

    internal void InitializeMapping(PdfIndirectObject a, Func<PdfIndirectObject, Value2> b)
    {
        var n = a.GetGeneration();
        // A positive generation is translated when the mapping delegate's target implements
        // IIdMapper; a generation of 0 is kept as is.
        if (n > 0 && b.Target is IIdMapper p)
            n = p.__n2b6a775aab65b6d2cdc582d2(n);

        cachedGeneration = n;
        // The source content is resolved (loaded if needed) before czgc transforms it for the new
        // object.
        AssignContent(czgc(a.ResolveContent(), b));
    }

    public PdfIndirectObject MapOrIdentity(bool a)
        => Map(a ? static t => t : ICollectionItem.czga());

    private protected override ICollectionItem MapInternal(Func<PdfIndirectObject, Value2> a)
        => Map(a);

    public override string ToString() => content?.ToString() ?? string.Empty;
}
