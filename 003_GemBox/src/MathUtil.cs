/*
 * Holds a rectangle backed by a four-element array, a worksheet function that checks two bounds
 * before computing, a marker attribute carrying a MemberKinds value, and a table that reads
 * fixed-size 16-bit records from a byte stream. BoundingRect2 stores its edges in a PdfArray2 in
 * left, top, right, bottom order. It derives width, height, size, union and equality from its edge
 * accessors. OptimizeFunction validates its arguments and turns failures into error values.
 * RecordTable reads all of its records once, in its constructor, and answers later lookups from an
 * in-memory dictionary keyed by each record's first value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// A rectangle using double-precision floating-point numbers to represent
/// the location and size of the rectangle. Contains methods for comparison
/// and union.
/// </summary>
internal sealed partial class BoundingRect2 : EncodingBase, IEquatable<BoundingRect2>
{
	/// <summary>
	/// Describes each of the four edge slots as a required number. Create passes it with every slot
	/// it fills.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly ClassDescriptor EdgeProperty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfArray2 dataModel;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double left = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double top = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double right = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double bottom = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double width = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double height = double.NaN;

	/// <summary>
	/// Registers a factory that wraps a given PdfArray2 in a BoundingRect2, so ObjectCollectionBase
	/// can turn an array into a rectangle through the registered helper.
	/// </summary>
	static BoundingRect2()
	{
		EdgeProperty = new ClassDescriptor(ObjectType.Number, 96, PdfRequirement.Required, default(PdfRequirement?));

		ObjectCollectionBase.RegisterHelper(ControlFactories.Create<BoundingRect2>(array => new BoundingRect2(array)));
	}

	/// <summary>
	/// Wraps the given array without copying it. The array's Parent is pointed at this rectangle
	/// before Initialize runs on it.
	/// </summary>
	BoundingRect2(PdfArray2 dataModel)
	{
		this.dataModel = dataModel;
		this.dataModel.Parent = this;
		this.dataModel.Initialize();
	}

	internal override ObjectCollectionBase Source => dataModel;

	/// <summary>
	/// No dictionary is attached to a rectangle, so null is returned.
	/// </summary>
	internal override PdfDictionary2 Metadata()
	{
		return null;
	}

	/// <summary>
	/// Initializes a new instance of <see cref="BoundingRect2" /> using specified edges.
	/// </summary>
	/// <param name="left">The left edge of the rectangle.</param>
	/// <param name="top">The top edge of the rectangle.</param>
	/// <param name="right">The right edge of the rectangle.</param>
	/// <param name="bottom">The bottom edge of the rectangle.</param>
	internal static BoundingRect2 Create(double left, double top, double right, double bottom)
	{
		// Slots 0 to 3 hold left, top, right and bottom in that order. No check is made here that
		// left ≤ right or top ≤ bottom.
		var dataModel = PdfArray2.Create(4);
		dataModel.Set(0, EdgeProperty, NumericLiteral.Create(left));
		dataModel.Set(1, EdgeProperty, NumericLiteral.Create(top));
		dataModel.Set(2, EdgeProperty, NumericLiteral.Create(right));
		dataModel.Set(3, EdgeProperty, NumericLiteral.Create(bottom));

		return new BoundingRect2(dataModel);
	}

	/// <summary>
	/// The size is added to the origin. Left 10, top 20 and size 30×40 give edges 10, 20, 40, 60.
	/// </summary>
	internal static BoundingRect2 Create(double left, double top, NonNegativeSize size)
	{
		return Create(left, top, left + size.GetWidth(), top + size.GetHeight());
	}

	/// <summary>
	/// Gets the width for this <see cref="BoundingRect2" />.
	/// </summary>
	public double Width()
	{
		// If the difference is itself NaN, the cache stays NaN and the subtraction repeats on
		// every call.
		if (double.IsNaN(width))
			width = Right() - Left();

		return width;
	}

	/// <summary>
	/// Gets the height for this <see cref="BoundingRect2" />.
	/// </summary>
	public double Height()
	{
		if (double.IsNaN(height))
			height = Bottom() - Top();

		return height;
	}

	/// <summary>
	/// Gets the <see cref="NonNegativeSize" /> that represents the size of this <see cref="BoundingRect2" />.
	/// </summary>
	internal NonNegativeSize Size()
	{
		return new NonNegativeSize(Width(), Height());
	}

	/// <summary>
	/// Indicates whether this rectangle has area 0.
	/// </summary>
	internal bool IsEmpty()
	{
		// Only an exact zero counts. A rectangle with right 5 and left 10 has width -5 and is not
		// empty here.
		return Width() == 0 || Height() == 0;
	}

	/// <summary>
	/// Gets the point at the left and bottom edges of this <see cref="BoundingRect2" />.
	/// </summary>
	internal ColorValue BottomLeft()
	{
		return new ColorValue(Left(), Bottom());
	}

	/// <summary>
	/// Gets the smallest rectangle that contains all of the specified rectangles.
	/// </summary>
	internal static BoundingRect2 Union(IEnumerable<BoundingRect2> rectangles)
	{
		// These start values make the first rectangle win every comparison. For (0,0,10,5) and
		// (-2,3,4,8), the result is (-2,0,10,8).
		double minLeft = double.MaxValue;
		double minTop = double.MaxValue;
		double maxRight = double.MinValue;
		double maxBottom = double.MinValue;

		foreach (BoundingRect2 rectangle in rectangles)
		{
			// A single null element makes the whole union null, even after other rectangles have
			// been merged.
			if (rectangle == null)
				return null;

			double rectangleLeft = rectangle.Left();
			double rectangleTop = rectangle.Top();
			double rectangleRight = rectangle.Right();
			double rectangleBottom = rectangle.Bottom();

			if (minLeft > rectangleLeft)
				minLeft = rectangleLeft;
			if (minTop > rectangleTop)
				minTop = rectangleTop;
			if (maxRight < rectangleRight)
				maxRight = rectangleRight;
			if (maxBottom < rectangleBottom)
				maxBottom = rectangleBottom;
		}

		// If minLeft is still MaxValue, the sequence was empty or every left edge equalled
		// MaxValue, so null is returned.
		if (minLeft == double.MaxValue)
			return null;

		// Returns a new rectangle backed by a fresh array, and the input rectangles are unchanged.
		return Create(minLeft, minTop, maxRight, maxBottom);
	}

	public override string ToString()
	{
		// Formats the four edges in left, top, right, bottom order with a format string taken from
		// StringTable.
		return FormatHelper.FormatText(StringTable.GetLabel(-535544729), new object[] { Left(), Top(), Right(), Bottom() });
	}

	public bool Equals(BoundingRect2 other)
	{
		// A null other gives false. Otherwise each edge is compared through
		// Comparers.DoubleComparer rather than with ==.
		return other != null &&
			Comparers.DoubleComparer.Equals(Left(), other.Left()) &&
			Comparers.DoubleComparer.Equals(Top(), other.Top()) &&
			Comparers.DoubleComparer.Equals(Right(), other.Right()) &&
			Comparers.DoubleComparer.Equals(Bottom(), other.Bottom());
	}

	public override bool Equals(object obj)
	{
		return obj is BoundingRect2 other && Equals(other);
	}

	public override int GetHashCode()
	{
		// Hashes the same four edges with the same comparer that Equals uses. As a result,
		// rectangles that compare equal feed the same parts into HashBuilder.Combine whenever the
		// comparer's hash agrees with its equality.
		return HashBuilder.Combine(Comparers.DoubleComparer.GetHashCode(Left()), Comparers.DoubleComparer.GetHashCode(Top()), Comparers.DoubleComparer.GetHashCode(Right()), Comparers.DoubleComparer.GetHashCode(Bottom()));
	}

	internal BoundingRect2 Clone()
	{
		// Builds a new backing array from the current edges, so the clone shares no array with
		// this rectangle.
		return Create(Left(), Top(), Right(), Bottom());
	}
}

/// <summary>
/// Worksheet function that evaluates a numeric result between a lower and an upper bound.
/// </summary>
internal sealed class OptimizeFunction : IImageMixer
{
	Evaluator3 evaluator;

	OptimizeFunction(Evaluator3 evaluator)
	{
		this.evaluator = evaluator;
	}

	public static IImageMixer Instance = new OptimizeFunction(Evaluator3.Default);

	public Expression Evaluate(Expression[] arguments, EvalContext context)
	{
		// Only two or three arguments are accepted. Any other count yields ErrorValue.Value before
		// anything is converted.
		if (arguments.Length < 2 || arguments.Length > 3)
			return ErrorValue.Value;

		// The context's row and column are passed to every conversion below.
		int row = context.Row();
		int column = context.Column();

		try
		{
			double lower = evaluator.ToNumber(arguments[0], row, column);
			double upper = evaluator.ToNumber(arguments[1], row, column);
			// Bounds in the wrong order, such as lower 5 and upper 2, give ErrorValue.Number.
			// Equal bounds pass.
			if (lower > upper)
				return ErrorValue.Number;

			// With two arguments, null is passed on, and ToNumberArray handles the missing third
			// argument.
			Expression thirdArgument = arguments.Length == 3 ? arguments[2] : null;
			double[] values = evaluator.ToNumberArray(thirdArgument, row, column);

			// The result of Compute is cast to double before it is wrapped in a NumberValue.
			return new NumberValue((double) Numerics2.Instance.Compute(lower, upper, values));
		}
		catch (CodedException)
		{
			return ErrorValue.Value;
		}
	}
}

/// <summary>
/// Carries one MemberKinds value for the member it marks. Because Inherited is false, derived
/// classes do not pick it up from a base class.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue | AttributeTargets.Struct, Inherited = false)]
internal sealed class KindAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly MemberKinds kind;

	public KindAttribute(MemberKinds kind)
	{
		this.kind = kind;
	}

	public MemberKinds Kind()
	{
		return kind;
	}
}

/// <summary>
/// Table of entries with three 16-bit values each, keyed by the first value.
/// </summary>
internal sealed class RecordTable : Table3
{
	/// <summary>
	/// This is the record count read from the stream header, not the dictionary size. Records with
	/// duplicate first values make the two differ.
	/// </summary>
	int entryCount;
	/// <summary>
	/// Keyed by each record's first value. A later record with the same first value replaces the
	/// earlier one.
	/// </summary>
	Dictionary<int, int[]> entries = new Dictionary<int, int[]>();

	/// <summary>
	/// Reading happens in the constructor, so the stream must be readable at offset when the table
	/// is built.
	/// </summary>
	public RecordTable(IByteStream stream, int offset) : base(stream, offset)
	{
		ReadEntries();
	}

	static RecordTable()
	{
		// Assigns a static field of Table3 when RecordTable is first used. Since the field is
		// shared, it holds whatever value was assigned to it last.
		Table3.Tag = 1667523942;
	}

	public int EntryCount()
	{
		return entryCount;
	}

	void ReadEntries()
	{
		byte[] buffer = new byte[8];
		Cursor.SetPosition(Offset);
		Cursor.WriteBytes(buffer, 0, 2);
		// The count is masked to 16 unsigned bits, so a raw value read as -1 becomes 65535.
		entryCount = BinaryHelper.ReadInt16(buffer, 0) & 65535;

		// Records follow the two-byte count and are read back to back, six bytes each, with no
		// repositioning inside the loop.
		int position = Offset + 2;
		Cursor.SetPosition(position);
		for (int i = 0; i < entryCount; i++)
		{
			Cursor.WriteBytes(buffer, 0, 6);
			int[] entry = new int[3];
			// The three values are read as signed 16-bit numbers and, unlike the count, are not
			// masked. A value above 32767 therefore comes out negative.
			entry[0] = ReadFirst(buffer);
			entry[1] = ReadSecond(buffer);
			entry[2] = ReadThird(buffer);
			entries[entry[0]] = entry;
		}
	}

	/// <summary>
	/// Does a reverse lookup by scanning every record. It returns the first value of the first
	/// record, in dictionary enumeration order, whose third value equals value; otherwise value
	/// comes back unchanged. With record (7, 0, 12), ResolveRoot(12) gives 7 and ResolveRoot(5)
	/// gives 5.
	/// </summary>
	public int ResolveRoot(int value)
	{
		foreach (int key in entries.Keys)
		{
			int[] entry = entries[key];
			if (value == Third(entry))
				return First(entry);
		}

		return value;
	}

	public int GetSecond(int key)
	{
		// The Dictionary indexer throws KeyNotFoundException when no record has this first value,
		// and the same holds for GetThird.
		int[] entry = entries[key];
		return Second(entry);
	}

	public int GetThird(int key)
	{
		int[] entry = entries[key];
		return Third(entry);
	}

	public override string ToString()
	{
		// Builds a bracketed dump: the table name and the count, then each record's three values
		// with labels from StringTable, closed by ']'.
		StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535569851)).Append(Table3.Name).Append(StringTable.GetLabel(-535569822));
		builder.Append(StringTable.GetLabel(-535568997)).Append(Convert.ToString(entryCount));

		foreach (int key in entries.Keys)
		{
			int[] entry = entries[key];
			builder.Append(Table3.Name).Append(StringTable.GetLabel(-535569822))
				.Append(StringTable.GetLabel(-535569015)).Append(Convert.ToString(First(entry))).Append(StringTable.GetLabel(-535621664))
				.Append(StringTable.GetLabel(-535569020)).Append(Convert.ToString(Second(entry))).Append(StringTable.GetLabel(-535621664))
				.Append(StringTable.GetLabel(-535568976)).Append(Convert.ToString(Third(entry)));
		}

		builder.Append(']');
		return builder.ToString();
	}

	int ReadFirst(byte[] buffer)
	{
		return BinaryHelper.ReadInt16(buffer, 0);
	}

	int ReadSecond(byte[] buffer)
	{
		return BinaryHelper.ReadInt16(buffer, 2);
	}

	int ReadThird(byte[] buffer)
	{
		return BinaryHelper.ReadInt16(buffer, 4);
	}

	int First(int[] entry)
	{
		return entry[0];
	}

	int Second(int[] entry)
	{
		return entry[1];
	}

	int Third(int[] entry)
	{
		return entry[2];
	}
}
