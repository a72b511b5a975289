/*
 * Base for resources that hold either one IndexedRecord, or three IndexedRecords paired with three
 * dtm values, in public arrays indexed by the constants. SingleIndex and FirstIndex are both 0.
 * The two Create overloads hand construction to ghm.bfwa and adq.rdq, one per shape.
 */
using System;

internal abstract class ResourceBase
{
    protected internal static readonly string NewLine = Environment.NewLine;

    protected internal static readonly int SingleIndex = 0;

    protected internal static readonly int FirstIndex = 0;

    protected internal static readonly int SecondIndex = 1;

    protected internal static readonly int ThirdIndex = 2;

    public IndexedRecord[] Sources;
    public dtm[] Brushes;

    public abstract int GetChannelCount();

    protected internal ResourceBase(IndexedRecord source)
    {
        Sources = new IndexedRecord[1];
        // With one source, Brushes is left null despite its type, so readers must know which
        // constructor ran.
        Brushes = null!;
        Sources[SingleIndex] = source;
    }

    protected internal ResourceBase(IndexedRecord first, IndexedRecord second, IndexedRecord third, dtm firstBrush, dtm secondBrush, dtm thirdBrush)
    {
        Sources = new IndexedRecord[3];
        Brushes = new dtm[3];
        Sources[FirstIndex] = first;
        Sources[SecondIndex] = second;
        Sources[ThirdIndex] = third;
        Brushes[FirstIndex] = firstBrush!;
        Brushes[SecondIndex] = secondBrush!;
        Brushes[ThirdIndex] = thirdBrush!;
    }

    public static ResourceBase Create(IndexedRecord first, IndexedRecord second, IndexedRecord third, dtm firstBrush, dtm secondBrush, dtm thirdBrush) =>
        ghm.bfwa(first, second, third, firstBrush, secondBrush, thirdBrush);

    public static ResourceBase Create(IndexedRecord source) =>
        adq.rdq(source);
}
