/*
 * Extension helpers manage FormatDataOwner values held by editables and item collections, where a
 * value is either unfrozen and changeable or frozen. Resolve helpers either freeze an unfrozen
 * value or pass it to an ObjectResolver, and ResolveCached also maps equal values to one frozen
 * instance. Clone helpers copy values before they are attached or changed. Appends notify the
 * collection's visitor only for a new unfrozen value. PdfStringMapReader reads a single object,
 * collects code-to-CID string pairs into a CharacterMap and uses default stops when no bounds are
 * found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Pdf.Objects;

internal static class PdfObjectExtensions2
{
    public static void Assign<TValue>(this FormatDataOwner owner, ref TValue field, TValue value)
    {
        field = value;
    }

    public static TValue GetValue<TValue>(this IEditable<TValue> editable) where TValue : FormatDataOwner
    {
        return editable.GetStoredValue();
    }

    /// <summary>
    /// Null and frozen values come back untouched; an unfrozen value is frozen with no owner when
    /// no resolver is given, otherwise the resolver's result replaces the stored value.
    /// </summary>
    public static TValue ResolveValue<TValue>(this IEditable<TValue> editable, ObjectResolver<TValue> resolver) where TValue : FormatDataOwner
    {
        TValue value = editable.GetStoredValue();

        if (value == null || value.IsFrozen())
            return value;

        if (resolver == null)
            value.Freeze(null);
        else
            editable.SetStoredValue(value = resolver.Resolve(value));

        return value;
    }

    /// <summary>
    /// Only a frozen stored value is copied; the clone is stored back and the visitor, if any,
    /// receives the editable.
    /// </summary>
    public static TValue CloneAttachValue<TValue>(this IEditable<TValue> editable, IItemVisitor<TValue> visitor) where TValue : FormatDataOwner
    {
        TValue value = editable.GetStoredValue();

        if (value == null || !value.IsFrozen())
            return value;

        editable.SetStoredValue(value = (TValue)value.Clone());

        visitor?.Accept(editable);

        return value;
    }

    public static TValue GetFirstOrDefault<TValue>(this IItemCollection<TValue> collection) where TValue : FormatDataOwner
    {
        IEnumerable<TValue> items = collection.GetItems();

        if (items == null)
            return default;

        return items.FirstOrDefault(item => item != null);
    }

    /// <summary>
    /// Returns the first non-null selector result among non-null items, but when IsEmpty reports
    /// true the first non-null item's result is returned even if null.
    /// </summary>
    public static TParameter SelectFirstNonNull<TValue, TParameter>(this IItemCollection<TValue> collection, Func<TValue, TParameter> selector) where TValue : FormatDataOwner
    {
        IEnumerable<TValue> items = collection.GetItems();

        if (items == null)
            return default;

        foreach (TValue item in items)
        {
            if (item != null)
            {
                TParameter result = selector(item);

                if (collection.IsEmpty() || result != null)
                    return result;
            }
        }

        return default;
    }

    public static IEnumerable<TDerivedValue> OfTypeItems<TValue, TDerivedValue>(this IItemCollection<TValue> collection) where TValue : FormatDataOwner where TDerivedValue : class, TValue
    {
        IEnumerable<TValue> items = collection.GetItems();

        if (items == null)
            yield break;

        foreach (TValue item in items)
        {
            if (item == null)
                continue;

            TDerivedValue derivedItem = item as TDerivedValue;

            // Non-null items that are not TDerivedValue are skipped, so later matching items are
            // still yielded.
            if (derivedItem == null)
                continue;

            yield return derivedItem;
        }
    }

    /// <summary>
    /// Lazy: null items and null selector results are both dropped as the sequence is enumerated.
    /// </summary>
    public static IEnumerable<TValueOut> SelectNonNull<TValueIn, TValueOut>(this IItemCollection<TValueIn> collection, Func<TValueIn, TValueOut> selector) where TValueIn : FormatDataOwner
    {
        IEnumerable<TValueIn> items = collection.GetItems();

        if (items == null)
            yield break;

        foreach (TValueIn item in items)
        {
            if (item == null)
                continue;

            TValueOut result = selector(item);

            if (result != null)
                yield return result;
        }
    }

    /// <summary>
    /// The stored value is yielded even when null, and a null item list from the collection counts
    /// as empty.
    /// </summary>
    public static IEnumerable<TValue> ConcatValues<TValue>(this IEditable<TValue> editable, IItemCollection<TValue> collection, TValue[] values) where TValue : FormatDataOwner
    {
        yield return editable.GetStoredValue();

        if (collection != null)
        {
            foreach (TValue item in collection.GetItems() ?? Array.Empty<TValue>())
                yield return item;
        }

        foreach (TValue value in values)
            yield return value;
    }

    public static void Append<TValue>(this IItemCollection<TValue> collection, TValue value) where TValue : class, FormatDataOwner
    {
        AppendCore(collection, value, true);
    }

    public static void AppendRaw<TValue>(this IItemCollection<TValue> collection, TValue value) where TValue : class, FormatDataOwner
    {
        AppendCore(collection, value, false);
    }

    public static void SetValue<TValue>(this IEditable<TValue> editable, TValue value) where TValue : class, FormatDataOwner
    {
        editable.SetStoredValue(value);
    }

    private static void AppendCore<TValue>(this IItemCollection<TValue> collection, TValue value, bool cloneValue) where TValue : class, FormatDataOwner
    {
        // Attaching needs a non-null, unfrozen value that is not the instance already stored; e.g.
        // appending the stored unfrozen object again neither clones nor visits it.
        bool attach = value != null && !value.IsFrozen() && !ReferenceEquals(value, collection.GetStoredValue());

        if (attach & cloneValue)
            value = (TValue)value.Clone();

        // The store happens in every case, so null and frozen values also replace the current one.
        collection.SetStoredValue(value);

        if (attach)
            collection.GetVisitor()?.Accept(collection);
    }

    /// <summary>
    /// An unfrozen value equal to a cached key yields the cached instance; otherwise it is frozen
    /// with the owner and cached as its own key, so later equal values share it.
    /// </summary>
    public static TValue ResolveCached<TValue>(Dictionary<TValue, TValue> cache, TValue value, object owner) where TValue : FormatDataOwner
    {
        if (value == null || value.IsFrozen())
            return value;

        if (cache.TryGetValue(value, out TValue cachedValue))
            return cachedValue;

        value.Freeze(owner);
        cache.Add(value, value);

        return value;
    }

    public static void ResolveInPlace<TValue>(ref TValue value, object owner) where TValue : FormatDataOwner
    {
        if (value == null || value.IsFrozen())
            return;

        // An owner that is a resolver for this type replaces the value, and no freezing happens
        // here.
        if (owner is ObjectResolver<TValue> resolver)
        {
            value = resolver.Resolve(value);
            return;
        }

        value.Freeze(owner);
    }

    /// <summary>
    /// Unlike CloneAttachValue, this copies only unfrozen values.
    /// </summary>
    public static void CloneInPlace<TValue>(ref TValue value) where TValue : FormatDataOwner
    {
        if (value == null || value.IsFrozen())
            return;

        value = (TValue)value.Clone();
    }

    public static TFreezable WithOwner<TFreezable>(this TFreezable value, object owner) where TFreezable : FormatDataOwner
    {
        value.Freeze(owner);
        return value;
    }
}

internal sealed class PdfStringMapReader : PdfObjectReaderBase
{
    private Dictionary<PdfString, PdfString>? _codeToCidMap;

    internal PdfStringMapReader(Stream stream, CharacterMap characterMap, IndirectObjectTable objectTable) : base(stream, characterMap, objectTable)
    {
    }

    /// <summary>
    /// Reporting no further objects limits the reader to its current object.
    /// </summary>
    protected override bool HasMoreObjects() => false;

    protected override void CreateStringPairs()
    {
        base.CreateStringPairs();
        // CreateGlyphRangeTable and GetSortedPairs dereference this map, so CreateStringPairs must
        // run before either.
        _codeToCidMap = new Dictionary<PdfString, PdfString>();
    }

    protected override GlyphRangeTable CreateGlyphRangeTable()
    {
        // Pair keys and values become byte segments and are combined with the current object and
        // sorted bounds.
        var encodingDictionary = new CharacterMap((CharacterMap)GetCurrentObject(), GetSortedPairs(), _codeToCidMap!
            .ToDictionary(kvp => kvp.Key.ToByteSegment(), kvp => kvp.Value.ToByteSegment()));

        return encodingDictionary;
    }

    protected override ByteBounds[] GetSortedPairs()
    {
        ByteBounds[]? glyphWidths = base.GetSortedPairs();

        // The fallback applies only when the base finds no bounds and there is no current object.
        if (glyphWidths is null && GetCurrentObject() is null)
        {
            int codeLength = 2;

            // Uses the first key's length in enumeration order; an empty map keeps 2 and picks
            // quad stops, one-byte keys pick binary stops.
            foreach (var key in _codeToCidMap!.Keys)
            {
                codeLength = key.Length;
                break;
            }

            glyphWidths = codeLength == 2 ? ColorStopDefaults.GetQuadStops() : ColorStopDefaults.GetBinaryStops();
        }

        return glyphWidths!;
    }
}
