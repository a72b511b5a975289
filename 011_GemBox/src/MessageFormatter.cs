/*
 * Builds message strings by fetching a template from StringTable by a fixed key and passing the
 * arguments to RangeFormatter.Format as a newly allocated object array. The methods differ only in
 * their key and in how many arguments they supply, so the argument order must match the
 * placeholders of each template. A few methods shape an argument first: joining a collection,
 * choosing between two table strings by a flag, or wrapping optional text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class MessageFormatter : MessageFormatter2
{
    protected MessageFormatter() { }

    public static string FormatPair(object object0, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060957393), new object[] { object0, object1 });

    public static string FormatOne(object o)
        => RangeFormatter.Format(StringTable.Get(-1060957420), new object[] { o });

    public static string FormatObject(object o)
        => RangeFormatter.Format(StringTable.Get(-1060957376), new object[] { o });

    public static string FormatItem(object o)
        => RangeFormatter.Format(StringTable.Get(-1060956997), new object[] { o });

    public static string FormatBinary(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060956955), new object[] { o, object1 });

    public static string FormatTriple(object o, object object1, object object2)
        => RangeFormatter.Format(StringTable.Get(-1060957147), new object[] { o, object1, object2 });

    public static string FormatLeft(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060957066), new object[] { o, object1 });

    public static string FormatRight(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060956787), new object[] { o, object1 });

    public static string FormatTripleAlt(object o, object object1, object object2)
        => RangeFormatter.Format(StringTable.Get(-1060956712), new object[] { o, object1, object2 });

    public static string FormatOrdered(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060956829), new object[] { o, object1 });

    public static string FormatTripleNamed(object o, object object1, object object2)
        => RangeFormatter.Format(StringTable.Get(-1060956484), new object[] { o, object1, object2 });

    public static string FormatQuad(object o, object object1, object object2, object object3)
        => RangeFormatter.Format(StringTable.Get(-1060956452), new object[] { o, object1, object2, object3 });

    public static string FormatDual(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060956557), new object[] { o, object1 });

    public static string FormatCompare(object o, object object1)
        => RangeFormatter.Format(StringTable.Get(-1060956286), new object[] { o, object1 });

    public static string FormatQuadLabeled(object o, object object1, object object2, object object3)
        => RangeFormatter.Format(StringTable.Get(-1060956305), new object[] { o, object1, object2, object3 });

    public static string FormatTagged(object o, object object1, object object2)
        => RangeFormatter.Format(StringTable.Get(-1061099328), new object[] { o, object1, object2 });

    /// <summary>
    /// The fourth argument is the items joined with a separator taken from the table; the other
    /// three are passed through unchanged.
    /// </summary>
    public static string FormatSequence(object o, object object1, object object2, IEnumerable items)
        => RangeFormatter.Format(StringTable.Get(-1061099076), new object[] { o, object1, object2, RangeFormatter.JoinItems(items, StringTable.Get(-1060706604), false) });

    /// <summary>
    /// Arguments go in the order color space, its component count, then index, even though index is
    /// the first parameter.
    /// </summary>
    public static string FormatMember(int index, ColorSpace colorSpace)
        => RangeFormatter.Format(StringTable.Get(-1061099154), new object[] { colorSpace, colorSpace.GetComponentCount(), index });

    public static string FormatTypePair(ColorSpaceKind kind0, ColorSpaceKind kind1)
        => RangeFormatter.Format(StringTable.Get(-1061098778), new object[] { kind0, kind1 });

    public static string FormatType(ColorSpaceKind kind)
        => RangeFormatter.Format(StringTable.Get(-1061098966), new object[] { kind });

    /// <summary>
    /// When data is null the last argument is an empty string; otherwise data is placed between two
    /// table strings, so data "x" yields prefix + "x" + suffix.
    /// </summary>
    public static string FormatTypeLocation(Type t, string value, int index, int index1, string data)
        => RangeFormatter.Format(StringTable.Get(-1061099003), new object[] { t, value, index, index1, data != null ? StringTable.Get(-1060673207) + data + StringTable.Get(-1060702148) : string.Empty });

    /// <summary>
    /// Wraps data the same way as FormatTypeLocation, without the value argument.
    /// </summary>
    public static string FormatTypeSpan(Type t, int index, int index1, string data)
        => RangeFormatter.Format(StringTable.Get(-1061098928), new object[] { t, index, index1, data != null ? StringTable.Get(-1060673207) + data + StringTable.Get(-1060702148) : string.Empty });

    /// <summary>
    /// Unlike FormatMember, index comes first here, followed by both color spaces.
    /// </summary>
    public static string FormatMemberPair(int index, ColorSpace t0, ColorSpace t1)
        => RangeFormatter.Format(StringTable.Get(-1061098514), new object[] { index, t0, t1 });

    public static string FormatRange(int index, double v0, double v1)
        => RangeFormatter.Format(StringTable.Get(-1061098703), new object[] { index, v0, v1 });

    public static string FormatValue(object o)
        => RangeFormatter.Format(StringTable.Get(-1061098342), new object[] { o });

    /// <summary>
    /// The bool is replaced by one of two table strings before formatting, so the template receives
    /// text rather than True or False.
    /// </summary>
    public static string FormatFlagged(int index, bool value, double arg0)
        => RangeFormatter.Format(StringTable.Get(-1061098451), new object[] { index, value ? StringTable.Get(-1061098022) : StringTable.Get(-1061098042), arg0 });

    /// <summary>
    /// Quote skips RangeFormatter and concatenates the value between two table strings directly; a
    /// null value adds nothing, because string concatenation treats null as empty.
    /// </summary>
    public static string Quote(string value)
        => StringTable.Get(-1061098194) + value + StringTable.Get(-1061098207);
}
