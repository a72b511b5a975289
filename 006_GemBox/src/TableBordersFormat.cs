/*
 * Exposes table border formatting over a TableState source held in blgb. A static table of
 * per-index selectors reads single borders from a state's cddt() set. GetMultipleBorders combines
 * blgb, the cmwo list, these selectors and a border-set fallback into one cached object. Replacing
 * the source through AssignSource or ClearFormatting drops that cache. Equality and hashing depend
 * on blgb alone.
 */
using System;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class TableBordersFormat : Format
{
    private MultipleBorders multipleBorders;

    /// <summary>
    /// With no source given, a fresh TableState serves as its own source.
    /// </summary>
    public TableBordersFormat() : this(new TableState())
    {

    }

    internal TableBordersFormat(IFormatSource<TableState> source)
    {
        // A null source throws ArgumentNullException.
        blgb = source ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864916389));
    }

    static TableBordersFormat()
    {
        // One selector is built per cmwo entry, and each lambda captures its own index, so blga[2]
        // reads element 2. An empty border set yields null instead of being indexed.
        blga = Enumerable.Range(0, TableFormat.cmwo.Length)
            .Select(index => new Func<TableState, SingleBorder?>(state =>
            {
                if (state.cddt().GetLength() != 0)
                    return state.cddt()[index];
                return null;
            }))
            .ToArray();
    }

    internal TableState GetSource()
    {
        return blgb.__na66ab98c497f131c39aa3b0e();
    }

    protected override DocumentModel DocumentCore
    {
        get { return GetSource().cgdz(); }
    }

    internal void AssignSource(IFormatSource<TableState> source, ref TableState state)
    {
        ckyi(source, ref blgb, ref state);
        // The cached MultipleBorders was built from the previous blgb, so it is cleared here.
        multipleBorders = null;
    }

    public MultipleBorders GetMultipleBorders()
    {
        // Created lazily and cached; the cache is dropped whenever blgb is replaced, so a later
        // AssignSource is still seen.
        if (multipleBorders == null)
        {
            multipleBorders = new MultipleBorders(
                blgb, TableFormat.cmwo,
                GetBorderAt,
                GetBorderSet,
                blgj);
        }

        return multipleBorders;
    }

    public void SetPadding(Padding padding)
    {
        blge().cddw(padding);
    }

    private static BorderSet2 GetBorderSet(object source)
    {
        BorderSet2 borders = ((IFormatSource<TableState>)source).__na66ab98c497f131c39aa3b0e().cddt();
        // When the source's border set is empty, the shared TableFormat.cmwp set is returned
        // instead.
        if (borders.GetLength() != 0)
            return borders;
        return TableFormat.cmwp;
    }

    private static SingleBorder? GetBorderAt(object source, int index)
    {
        SingleBorder? border;
        // If mapping through the source fails, the result is null, the same as an absent border.
        if (!((ITryConverter<TableState>)(IFormatSource<TableState>)source).TryMap<SingleBorder?>(blga[index], out border))
            return null;
        return border;
    }

    public override void ClearFormatting()
        {
        // A source that is itself a TableState is swapped for a fresh one, and the cache is
        // dropped. Any other source is kept and called with null instead.
        if (blgb is TableState)
        {
            blgb = new TableState();
            multipleBorders = null;
        }
        else
            blgb.__n254d1824f3274692bd10ec9a(null);
        }

    public override bool Equals(object obj)
    {
        TableBordersFormat other = obj as TableBordersFormat;
        // Defers to ==, so equality means the same instance or sources that compare equal with ==.
        return other != null && (this == other);
    }

    public override int GetHashCode()
    {
        return blgb.GetHashCode();
    }

    public static bool operator ==(TableBordersFormat left, TableBordersFormat right)
    {
        // The reference check covers both operands being null. Otherwise both must be non-null,
        // and their sources are compared with ==.
        return (object)left == (object)right || ((object)left != null && (object)right != null && left.blgb == right.blgb);
    }

    public static bool operator !=(TableBordersFormat left, TableBordersFormat right)
    {
        return !(left == right);
    }

    private T MapSource<T>(Func<TableState, T> selector)
    {
        T value;
        // A failed mapping returns default(T), which callers cannot tell apart from a real default
        // value.
        if (!blgb.TryMap<T>(selector, out value))
            return default(T);
        return value;
    }
}
