/// <summary>
/// Collection of MIME encoding states that records, as items are inserted, the highest encoding
/// level seen and, once that level reaches Encoded, the highest charset kind. Add and Insert both
/// go through InsertItem. Replacing through the indexer or removing items leaves the maxima as they
/// are, so they never decrease.
/// </summary>
internal sealed class EncodedItemCollection : System.Collections.ObjectModel.Collection<MimeEncodingState>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private EncodingLevel maxKind;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CharacterClass maxSize;

    public EncodingLevel GetMaxKind()
    {
        return maxKind;
    }

    private void SetMaxKind(EncodingLevel value)
    {
        maxKind = value;
    }

    public CharacterClass GetMaxSize()
    {
        return maxSize;
    }

    private void SetMaxSize(CharacterClass value)
    {
        maxSize = value;
    }

    protected override void InsertItem(int index, MimeEncodingState item)
    {
        // Null is rejected before either maximum is touched.
        Guard.ThrowIfNull(item, "item");
        if (item.GetEncodingLevel() > GetMaxKind())
        {
            SetMaxKind(item.GetEncodingLevel());
        }
        // The test uses the running maximum: after one Encoded item, later items' charset kinds
        // count even when their own level is lower. Kinds of items inserted before the first
        // Encoded item are not counted.
        if (GetMaxKind() == EncodingLevel.Encoded && item.GetCharsetKind() > GetMaxSize())
        {
            SetMaxSize(item.GetCharsetKind());
        }
        base.InsertItem(index, item);
    }
}
