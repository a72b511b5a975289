/*
 * Holds FormatRunList, cell content backed by an array of DrawOptions2 run formats, and
 * SpacingValue, a value type that wraps a float matrix and has three shared presets. Create
 * decides whether a run list gets the anchored him subtype.
 */
using System;
using System.Linq;


internal partial class FormatRunList : CellContent
{

    protected FormatRunList(BlockSink sink, DrawOptions2[] runFormats)
    {
        owner = sink;
        SetFormats(runFormats);
    }


    static FormatRunList()
    {
        // Shared instance with no owner and no formats, so IsEmpty is true for it.
        empty = new FormatRunList(null, null);
    }


    public DrawOptions2[] Formats()
    {
        return formats;
    }


    private void SetFormats(DrawOptions2[] runFormats)
    {
        formats = runFormats;
    }


    public override bool IsPlaceholder()
    {
        return false;
    }


    public virtual AnchorCollection GetInnerLayout()
    {
        return null;
    }


    public static FormatRunList Create(BlockSink sink, DrawOptions2[] runFormats, AnchorCollection anchors)
    {
        // A plain list is built when anchors are null or __n621eef34dfd620d8b3859ed3 reports
        // false; otherwise him keeps the anchors.
        if (anchors == null || !anchors.__n621eef34dfd620d8b3859ed3())
        {
            return new FormatRunList(sink, runFormats);
        }
        return new him(sink, runFormats, anchors);
    }


    public override BlockSink Owner => owner;

    public override bool IsEmpty()
    {
        return Formats() == null || Formats().Length == 0;
    }


    public override bool IsSingleRun()
    {
        if (Formats() == null || Formats().Length == 0)
        {
            return false;
        }
        if (Formats().Length > 1)
        {
            return true;
        }
        // With exactly one format, the result is true when that format's aheg container is not the
        // owner's cyhm.
        ContainerNode parentTextRun = LastFormat()?.aheg();
        ContainerNode ownerContainer = owner.cyhm;
        if (!ReferenceEquals(parentTextRun, ownerContainer))
        {
            return true;
        }
        SizedElementBase content = Formats()[0].aheh();
        if (content is alk)
        {
            // For alk content, the result is true only when vuj() exceeds 1.
            return (content as alk).vuj() > 1;
        }
        if (!(content is jsv))
        {
            return false;
        }
        jsv layout = content as jsv;
        System.Collections.Generic.List<LayoutItem> list = layout.cfvl();
        System.Collections.ObjectModel.ReadOnlyCollection<LayoutItem> readOnlyCollection = layout.cfvn().cwxm();
        // For jsv content, more than one item across both lists gives true. Exactly one item gives
        // true only if every cell's content is itself a single run, checked recursively.
        if (list.Count + readOnlyCollection.Count > 1)
        {
            return true;
        }
        if (list.Count == 1)
        {
            return list[0].GetCells().All((Cell cell) => { return cell.bslj().IsSingleRun(); });
        }
        if (readOnlyCollection.Count == 1)
        {
            return readOnlyCollection[0].GetCells().All((Cell cell) => { return cell.bslj().IsSingleRun(); });
        }
        return false;
    }


    public override double TotalWidth()
    {
        // Both widths are computed by DrawOptions2 from the whole format array.
        return DrawOptions2.ahej(Formats(), false);
    }


    public override double MaxWidth()
    {
        return DrawOptions2.ahei(Formats());
    }


    public DrawOptions2 LastFormat()
    {
        if (Formats() == null || Formats().Length == 0)
        {
            return null;
        }
        return Formats()[Formats().Length - 1];
    }

}


readonly partial struct SpacingValue
{

    public SpacingValue(Matrix2<float> matrix)
    {
        value = matrix;
    }


    static SpacingValue()
    {
        // The three shared presets are created once from dgj matrices.
        Small = new SpacingValue(dgj.apkl());
        Medium2 = new SpacingValue(dgj.apkm());
        Large = new SpacingValue(dgj.apkn());
    }


    public Matrix2<float> Value()
    {
        return value;
    }


    /// <summary>
    /// Equality compares the wrapped matrices through Matrix2's Equals, and GetHashCode uses the
    /// same matrix, so equal values hash alike.
    /// </summary>
    public static bool operator ==(SpacingValue a, SpacingValue b)
    {
        return a.Equals(b);
    }


    public static bool operator !=(SpacingValue a, SpacingValue b)
    {
        return !(a == b);
    }


    public override bool Equals(object o)
    {
        if (o is SpacingValue)
        {
            SpacingValue z = (SpacingValue)o;
            return Equals(z);
        }
        return false;
    }


    public bool Equals(SpacingValue z)
    {
        return Value().Equals(z.Value());
    }


    public override int GetHashCode()
    {
        return Value().GetHashCode();
    }

}
