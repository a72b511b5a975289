/*
 * A collection of Point2D values stored in a PdfArray2 of numeric literals, two slots per point.
 * Each override maps point index i to slots 2i and 2i+1, so the count is half the array length,
 * and insert, replace and remove each touch two slots. The static constructor registers a factory
 * that wraps an existing array, while the public constructors create a new one. Every constructor
 * sets the array's Parent to the collection.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class PointCollection : CollectionBase<Point2D>
{
  // Each point consists of two values (X and Y) that are stored sequentially in the underlying array.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly PdfArray2 values;

  static PointCollection()
  {
    ObjectCollectionBase.RegisterHelper(ControlFactories.shy<PointCollection>(pool => new PointCollection(pool)));
  }

  private PointCollection(PdfArray2 interpolatedData) : base(ListKinds.cakn)
  {
    this.values = interpolatedData;
    this.values.Parent = this;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="PointCollection"/> class.
  /// </summary>
  public PointCollection() : this(PdfArray2.bxjh())
  {
  }

  /// <summary>
  /// Reserves twice the point capacity, since each point takes two slots.
  /// </summary>
  internal PointCollection(int capacity) : this(PdfArray2.bxjh(capacity * 2))
  {
  }

  internal sealed override ObjectCollectionBase Source
  {
    get { return values; }
  }

  [SpecialName]
  internal sealed override PdfArray2 GetStorage()
  {
    return values;
  }

  [SpecialName]
  private protected override int GetPairCount()
  {
    // An odd trailing slot is not counted: five values give two points.
    return values.Count / 2;
  }

  [SpecialName]
  private protected override int GetCapacity()
  {
    return values.czew();
  }

  private protected override Point2D GetItem(int index)
  {
    if (index < 0 || index >= GetPairCount())
      throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535544683), (object)index, FormatHelper.FormatRange((object)0, GetPairCount() - 1));

    index *= 2;
    return new Point2D(((NumericLiteral)values.bxjv(index, xyv)).GetDouble(), ((NumericLiteral)values.bxjv(index + 1, xyv)).GetDouble());
  }

  private protected override void SetItem(int index, Point2D item)
  {
    if (index < 0 || index >= GetPairCount())
      throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535544704), (object)index, FormatHelper.FormatRange((object)0, GetPairCount() - 1));

    index *= 2;
    values[index, xyv] = NumericLiteral.Create(item.amtv());
    values[index + 1, xyv] = NumericLiteral.Create(item.amtw());
  }

  private protected override void InsertItem(int index, Point2D item)
  {
    // Unlike get and set, index may equal the count, which appends at the end.
    if (index < 0 || index > GetPairCount())
      throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535544645), (object)index, FormatHelper.FormatRange((object)0, GetPairCount()));

    index *= 2;
    values.bxjz(index, xyv, NumericLiteral.Create(item.amtv()));
    values.bxjz(index + 1, xyv, NumericLiteral.Create(item.amtw()));
  }

  private protected override void RemoveItemAt(int index)
  {
    // The second slot is removed first so that the first slot's index still refers to the same
    // value. For example, removing point 1 deletes slot 3, then slot 2.
    index *= 2;
    values.RemoveAt(index + 1);
    values.RemoveAt(index);
  }

  private protected override void __ne827d694cafa644b92a8572c()
  {
    values.Clear();
  }

  private protected override int IndexOfItem(Point2D item)
  {
    for (int i = 0; i < GetPairCount(); i++)
      if (item.Equals(GetItem(i)))
        return i;

    return -1;
  }

  /// <summary>
  /// Points cannot be parsed from or formatted to Value2; both directions throw
  /// NotSupportedException.
  /// </summary>
  private protected override Point2D ParseItem(Value2 cloner)
  {
    throw new NotSupportedException();
  }

  private protected override Value2 FormatItem(Point2D item)
  {
    throw new NotSupportedException();
  }

  public void AddPoint(double x, double y)
  {
    Add(new Point2D(x, y));
  }
}
