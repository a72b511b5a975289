/*
 * Maps indirect objects from a left document scope into a right one. Each target is created on
 * first request and cached, so shared or cyclic references resolve to one target object. MapObject
 * on a collection item either clones a direct item, passing MapObject as the callback for nested
 * references, or maps the indirect object that holds the item and returns that target's content.
 * Attach makes this mapper the right scope's active mapper, detaching any previous one. It
 * detaches again when disposed or when the left scope closes.
 */
using System;
using System.Collections.Generic;

internal sealed class CloneMapper : IIdMapper, IDisposable
{
    private readonly DocumentScope leftScope;
    private readonly DocumentScope rightScope;
    /// <summary>
    /// Keyed by source object. AddMapping and SetMapping overwrite an existing entry, and
    /// FindMapping returns null when there is none.
    /// </summary>
    private readonly Dictionary<PdfIndirectObject, PdfIndirectObject> mappings = new Dictionary<PdfIndirectObject, PdfIndirectObject>();

    internal CloneMapper(DocumentScope leftScope, DocumentScope rightScope)
    {
        this.leftScope = leftScope;
        this.rightScope = rightScope;
    }

    public DocumentScope GetLeftScope()
    {
        return leftScope;
    }

    public DocumentScope GetRightScope()
    {
        return rightScope;
    }

    internal void AddMapping(ObjectCollectionBase source, ObjectCollectionBase target)
    {
        mappings[source.GetIndirectObject()] = target.GetIndirectObject();
    }

    internal ObjectCollectionBase MapObject(ObjectCollectionBase collection)
    {
        return (ObjectCollectionBase)MapObject((ICollectionItem)collection);
    }

    internal ICollectionItem MapObject(ICollectionItem item)
    {
        var parent = item.ParentObject;
        if (parent == null)
        {
            return item.CloneWith(new Func<PdfIndirectObject, Value2>(MapObject));
        }

        // An item owned by an indirect object is mapped through that object, so callers get the
        // content of the one cached target rather than a fresh copy.
        if (parent.IsIndirect())
        {
            return (ICollectionItem)MapObject((PdfIndirectObject)parent).ResolveContent();
        }

        return item.CloneWith(new Func<PdfIndirectObject, Value2>(MapObject));
    }

    internal PdfIndirectObject MapObject(PdfIndirectObject source)
    {
        return FindMapping(source) ?? CreateMapping(source);
    }

    internal PdfIndirectObject FindMapping(PdfIndirectObject source)
    {
        PdfIndirectObject target;
        if (!mappings.TryGetValue(source, out target))
        {
            return null;
        }

        return target;
    }

    internal void SetMapping(PdfIndirectObject source, PdfIndirectObject target)
    {
        mappings[source] = target;
    }

    private PdfIndirectObject CreateMapping(PdfIndirectObject source)
    {
        var target = new PdfIndirectObject();
        // The target is stored before InitializeMapping runs, so a reference back to source met
        // during initialization finds this target instead of recursing without end.
        mappings[source] = target;
        target.InitializeMapping(source, new Func<PdfIndirectObject, Value2>(MapObject));
        return target;
    }

    public void Attach()
    {
        // Attaching twice does nothing, so the Closed handler is never subscribed twice.
        if (GetRightScope().ActiveMapper != this)
        {
            GetRightScope().ActiveMapper?.Detach();
            GetRightScope().ActiveMapper = this;
            GetLeftScope().Closed += OnScopeClosed;
        }
    }

    public void Detach()
    {
        if (GetRightScope().ActiveMapper == this)
        {
            GetLeftScope().Closed -= OnScopeClosed;
            GetRightScope().ActiveMapper = null;
        }
    }

    public void Dispose()
    {
        Detach();
    }

    private void OnScopeClosed(object sender, EventArgs e)
    {
        Detach();
    }

    /// <summary>
    /// Ids above 8388607 are reduced modulo 8388607, then offset by a scope-pair value from 1 to
    /// 254 times 8388607; for example, id 10 with a scope value of 3 gives 10 + 3 × 8388607 =
    /// 25165831.
    /// </summary>
    internal int ComputeUniqueId(int id)
    {
        if (id > 8388607)
        {
            id %= 8388607;
        }

        int scopeId = Math.Abs(HashBuilder.Combine<int, int>(GetLeftScope().GetHashCode(), GetRightScope().GetHashCode())) % 254 + 1;
        id += scopeId * 8388607;
        return id;
    }

    int IIdMapper.MapId(int id)
    {
        return ComputeUniqueId(id);
    }
}
