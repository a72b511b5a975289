/*
 * Abstract layout base that stores a font face, an IIntegerMath helper, a current index, and a
 * base level taken from the font's metrics count. It forwards nearly every query to that helper,
 * while derived classes supply pair adjustment, advance width and left bearing. Several methods
 * first build a range with MakeRange and pass its Value into a second helper call, so their
 * results depend entirely on how the helper implements both calls.
 */
using System;

internal abstract class TextLayoutBase : LayoutObject, ITextMetrics, IEquatableStructure
{
    protected internal FontFace font;
    protected internal IIntegerMath glyphTable;
    protected internal int currentIndex;
    protected internal int baseLevel;

    public abstract bool HasPairAdjustment(int a, int b);
    public abstract int GetAdvanceWidth(int a);
    public abstract int GetLeftBearing(int a);

    protected internal TextLayoutBase(IIntegerMath a, FontFace b)
    {
        this.glyphTable = a;
        this.font = b;
        // The count is captured once at construction, so later changes to the metrics count are
        // not reflected here.
        this.baseLevel = b.Metrics.GetCount();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetCurrentIndex(int a)
    {
        // Negative indexes are rejected here, but no upper bound is checked.
        if (a < 0)
        {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865215039));
        }

        this.currentIndex = a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetMinimumLeading()
    {
        int a = this.GetRowCount();

        // The search starts at 10000 and keeps the smallest Value among the ranges built from the
        // row count and each column from 0 to GetStride - 1. Example: values 30, 12 and 45 give
        // 12, which goes to Abs. With a stride of 0 the loop never runs and 10000 itself is passed
        // on.
        int b = 10000;
        int d;

        for (int e = this.glyphTable.GetStride(), f = 0; f < e; ++f)
        {
            d = this.glyphTable.MakeRange(a, f).Value;

            if (d < b)
            {
                b = d;
            }

        }

        return this.glyphTable.Abs(b);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLeadingSquared()
    {
        int a = this.GetRowCount();

        // This is the same minimum search as GetMinimumLeading, but the result goes to Square
        // instead of Abs.
        int b = 10000;
        int d;

        for (int e = this.glyphTable.GetStride(), f = 0; f < e; ++f)
        {
            d = this.glyphTable.MakeRange(a, f).Value;

            if (d < b)
            {
                b = d;
            }

        }

        return this.glyphTable.Square(b);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetFirstIndex()
    {
        return this.glyphTable.GetMinimum();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLastIndex()
    {
        return this.glyphTable.GetMaximum();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCurrentOffset()
    {
        return this.glyphTable.Halve(this.currentIndex);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCurrentTrailing()
    {
        return this.glyphTable.Double(this.currentIndex);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetGlyphCount()
    {
        return this.glyphTable.GetStride();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetRowCount()
    {
        return this.glyphTable.GetSamples();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCurrentWidth()
    {
        return this.glyphTable.GetWidthAt(this.currentIndex);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCurrentHeight()
    {
        return this.glyphTable.Log2(this.currentIndex);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLineCount()
    {
        return this.glyphTable.GetBits();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetColumnCount()
    {
        return this.glyphTable.GetChannels();
    }

    public virtual int GetLeadingAt(int a)
    {
        return this.glyphTable.Increment(a);
    }

    public virtual int GetTrailingAt(int a)
    {
        return this.glyphTable.Decrement(a);
    }

    public virtual int GetPairAdvance(int a, int b)
    {
        // The range built from the pair supplies the third argument, so the helper receives both
        // indexes plus the range value, and GetPairOffset does the same with Blend.
        int c = this.glyphTable.MakeRange(a, b).Value;

        return this.glyphTable.Lerp(a, b, c);
    }

    public virtual int GetPairOffset(int a, int b)
    {
        int c = this.glyphTable.MakeRange(a, b).Value;

        return this.glyphTable.Blend(a, b, c);
    }

    public virtual int GetStartOffset(int a)
    {
        // The font metrics class of index a is the second operand, and GetEndOffset passes the
        // same pair to Min.
        int b = this.font.Metrics.GetClass(a);

        return this.glyphTable.Max(a, b);
    }

    public virtual int GetEndOffset(int a)
    {
        int b = this.font.Metrics.GetClass(a);

        return this.glyphTable.Min(a, b);
    }

    public virtual void SetRange(int a, int b)
    {
        this.glyphTable.Swap(a, b);
    }

    public virtual void ResetLayout()
    {
        this.glyphTable.Reset();
    }

    public virtual IntPoint MapPoint(IntPoint a)
    {
        return this.glyphTable.Transform(a);
    }

    public virtual int GetRowStart(int a)
    {
        int b = this.GetRowCount();
        // The range is built from the row count and a, and its Value is paired with a, going to
        // Gcd here and to Lcm in GetRowEnd.
        int c = this.glyphTable.MakeRange(b, a).Value;

        return this.glyphTable.Gcd(a, c);
    }

    public virtual int GetRowEnd(int a)
    {
        int b = this.GetRowCount();
        int c = this.glyphTable.MakeRange(b, a).Value;

        return this.glyphTable.Lcm(a, c);
    }

    public virtual IntPoint MapPointInverse(IntPoint a)
    {
        return this.glyphTable.Normalize(a);
    }

    public virtual int GetBaseLevel()
    {
        return this.baseLevel;
    }

    public virtual TreeNode GetCell(int a, int b)
    {
        // Returns the MakeRange result itself, a TreeNode, rather than its Value.
        return this.glyphTable.MakeRange(a, b);
    }
}
