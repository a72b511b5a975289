using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Represents a logical pen and is a device-independent representation of the properties of a GDI pen object.
/// </summary>
/// <remarks>
/// For detailed documentation see the <see href="https://docs.microsoft.com/en-us/windows/win32/gdi/-gdi-records#extcreatepen-record">Microsoft Windows Graphics Device Interface (GDI) documentation</see>.
/// </remarks>
internal sealed class ExtCreatePenRecord : Box
{
	private readonly uint penIndex;
	private readonly uint bitmapOffset;
	private readonly uint bitmapSize;
	private readonly uint bitsOffset;
	private readonly uint bitsSize;
	private readonly ResourceContext logPen;
	private readonly IReadOnlyList<byte> bitmapInfo;
	private readonly IReadOnlyList<byte> bitmapBits;

	/// <summary>
	/// Initializes a new instance of the <see cref="ExtCreatePenRecord"/> class.
	/// </summary>
	private ExtCreatePenRecord(ResourceContext2 type, uint index, uint penIndex, uint bitmapOffset, uint bitmapSize, uint bitsOffset, uint bitsSize, ResourceContext logPen, IReadOnlyList<byte> bitmapInfo, IReadOnlyList<byte> bitmapBits) : base(type, index)
	{
		this.penIndex = penIndex;
		this.bitmapOffset = bitmapOffset;
		this.bitmapSize = bitmapSize;
		this.bitsOffset = bitsOffset;
		this.bitsSize = bitsSize;
		this.logPen = logPen;
		this.bitmapInfo = bitmapInfo;
		this.bitmapBits = bitmapBits;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ExtCreatePenRecord"/> class.
	/// </summary>
	protected ExtCreatePenRecord(ExtCreatePenRecord record) : base(record)
	{
		this.penIndex = record.penIndex;
		this.bitmapOffset = record.bitmapOffset;
		this.bitmapSize = record.bitmapSize;
		this.bitsOffset = record.bitsOffset;
		this.bitsSize = record.bitsSize;
		this.logPen = record.logPen;
		this.bitmapInfo = record.bitmapInfo;
		this.bitmapBits = record.bitmapBits;
	}

	/// <summary/>
	protected override System.Type GetRuntimeType() => typeof(ExtCreatePenRecord);

	/// <summary>
	/// A 32-bit unsigned integer that specifies the index of the pen object in the GDI Handle Table.
	/// </summary>
	public uint PenIndex() => this.penIndex;

	/// <summary>
	/// A 32-bit unsigned integer that specifies the offset from the beginning of the record to the bitmap information.
	/// </summary>
	public uint BitmapOffset() => this.bitmapOffset;

	/// <summary>
	/// A 32-bit unsigned integer that specifies the number of bytes in the bitmap information.
	/// </summary>
	public uint BitmapSize() => this.bitmapSize;

	/// <summary>
	/// A 32-bit unsigned integer that specifies the offset from the beginning of the record to the bitmap bits.
	/// </summary>
	public uint BitsOffset() => this.bitsOffset;

	/// <summary>
	/// A 32-bit unsigned integer that specifies the number of bytes in the bitmap bits.
	/// </summary>
	public uint BitsSize() => this.bitsSize;

	/// <summary>
	/// An extended logical pen.
	/// </summary>
	public ResourceContext LogPen() => this.logPen;

	/// <summary>
	/// A DIB color table.
	/// </summary>
	public IReadOnlyList<byte> BitmapInfo() => this.bitmapInfo;

	/// <summary>
	/// A style bitmap.
	/// </summary>
	public IReadOnlyList<byte> BitmapBits() => this.bitmapBits;

	public static ExtCreatePenRecord ReadFrom(Stream stream, ResourceContext2 type, uint index)
	{
		// The record type and record index were already consumed by the caller, so step back over
		// both to recover the record start; offBmi and offBits are measured from that position.
		long startPos = stream.Position - (Unsafe.SizeOf<ResourceContext2>() + Unsafe.SizeOf<uint>());

		uint penIndex = StreamExtensions5.ReadUInt32(stream);
		uint offBmi = StreamExtensions5.ReadUInt32(stream);
		uint cbBmi = StreamExtensions5.ReadUInt32(stream);
		uint offBits = StreamExtensions5.ReadUInt32(stream);
		uint cbBits = StreamExtensions5.ReadUInt32(stream);
		var logPen = ResourceContext.alzn(stream);

		// Bytes consumed since the record start, so the offsets can be compared against how far
		// the stream has already advanced.
		long offset = stream.Position - startPos;

		long toAdvance = 0;
		// An offset of zero, or one that points at or before the current position, means no skip;
		// the color table is then read from wherever the stream stands. For example, offBmi = 100
		// with offset = 80 skips 20 bytes.
		if (offBmi != 0 && offBmi > offset)
		{
			toAdvance = offBmi - offset;
			stream.Seek(toAdvance, SeekOrigin.Current);
		}
		// Validates cbBmi against the bytes left in the stream before allocating, so an oversized
		// count throws EndOfStreamException instead of allocating a huge buffer.
		byte[] colorTable = StreamExtensions5.ReadBytes(stream, CheckedLength(stream, cbBmi));

		// The current position relative to the record start is offset plus any skip plus the color
		// table length; the style bitmap is skipped forward only when offBits lies past that
		// point.
		if (offBits != 0 && offBits > toAdvance + colorTable.Length + offset)
		{
			toAdvance = offBits - (toAdvance + colorTable.Length + offset);
			stream.Seek(toAdvance, SeekOrigin.Current);
		}
		byte[] styleBitmap = StreamExtensions5.ReadBytes(stream, CheckedLength(stream, cbBits));

		return new ExtCreatePenRecord(type, index, penIndex, offBmi, cbBmi, offBits, cbBits, logPen, colorTable, styleBitmap);
	}

	private static int CheckedLength(Stream stream, uint size)
	{
		// Clamped at zero so a position past the end yields no remaining bytes rather than a
		// negative count.
		long remaining = Math.Max(0L, stream.Length - stream.Position);
		// Counts above int.MaxValue cannot be an array length, and counts beyond the remaining
		// bytes cannot be satisfied, so both are rejected before the cast.
		if (size > int.MaxValue || size > remaining)
			throw new EndOfStreamException();
		return (int)size;
	}

	/// <inheritdoc/>
	public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker tracker)
	{
		var logPen = this.LogPen();

		// The low byte of the style selects the dash kind; end cap and join sit in separate
		// nibbles, masked below.
		var dashStyle = logPen.GetSource() & (PenStyle)0xFF;
		DashPattern dashArray;

		switch (dashStyle)
		{
			case PenStyle.PS_DASH:
				dashArray = new DashPattern(new double[] { 4, 3 }, 0);
				break;
			case PenStyle.PS_DOT:
				dashArray = new DashPattern(new double[] { 1, 3 }, 0);
				break;
			case PenStyle.PS_DASHDOT:
				dashArray = new DashPattern(new double[] { 4, 3, 1, 3 }, 0);
				break;
			case PenStyle.PS_DASHDOTDOT:
				dashArray = new DashPattern(new double[] { 3, 1, 1, 1, 1, 1 }, 0);
				break;
			case PenStyle.PS_ALTERNATE:
				dashArray = new DashPattern(new double[] { 1, 1 }, 0);
				break;
			// User styles are scaled by the pen width so the dash lengths become width-relative.
			// This assumes a nonzero width; with a width of zero every entry becomes infinity or
			// NaN.
			case PenStyle.PS_USERSTYLE:
				{
					var styles = logPen.GetIndices().Select(x => (double)x / (double)logPen.GetSequenceId()).ToArray();
					dashArray = new DashPattern(styles, 0);
				}
				break;
			default:
				// Any other style, including solid, gets the default pattern, which leaves the
				// stroke undashed.
				dashArray = default(DashPattern);
				break;
		}

		var dashCap = logPen.GetSource() & (PenStyle)0xF00;
		StrokeCap lineCap;

		switch (dashCap)
		{
			case PenStyle.PS_ENDCAP_SQUARE:
				lineCap = StrokeCap.Square;
				break;
			case PenStyle.PS_ENDCAP_FLAT:
				lineCap = StrokeCap.Flat;
				break;
			// Any cap value other than square or flat, including zero, maps to a round cap.
			default:
				lineCap = StrokeCap.Round;
				break;
		}

		var lineJoinType = logPen.GetSource() & (PenStyle)0xF000;
		StrokeJoin lineJoin;

		switch (lineJoinType)
		{
			case PenStyle.PS_JOIN_BEVEL:
				lineJoin = StrokeJoin.Bevel;
				break;
			case PenStyle.PS_JOIN_MITER:
				lineJoin = StrokeJoin.Miter;
				break;
			// Any join value other than bevel or miter, including zero, maps to a round join.
			default:
				lineJoin = StrokeJoin.Round;
				break;
		}

		uint w = logPen.GetSequenceId();
		// A zero width is raised to 1 only when the whole style value is 0 or 0x10000; any other
		// style keeps the zero width.
		if (w == 0)
		{
			uint style = (uint)logPen.GetSource();
			if (style == 0 || style == 0x10000u)
				w = 1;
		}

		// The miter limit is fixed at 10 regardless of the record contents.
		var pen = new Stroke((Brush4)logPen.GetOptions(), (double)w, lineCap, lineJoin, 10, dashArray);
		// Registers the stroke under the record's handle-table index; later records refer to the
		// pen by this index.
		tracker.SetObjectById(this.PenIndex(), pen);
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		var stringBuilder = new StringBuilder("{ExtCreatePenRecord");

		stringBuilder.Append(" ");

		if (this.AppendFields(stringBuilder))
			stringBuilder.Append(" ");

		stringBuilder.Append("}");

		return stringBuilder.ToString();
	}

	/// <summary/>
	protected override bool AppendFields(StringBuilder stringBuilder)
	{
		if (base.AppendFields(stringBuilder))
			stringBuilder.Append(", ");

		stringBuilder.Append("PenIndex = ");
		stringBuilder.Append(this.PenIndex().ToString());
		stringBuilder.Append(", BkOffset = ");
		stringBuilder.Append(this.BitmapOffset().ToString());
		stringBuilder.Append(", BkLength = ");
		stringBuilder.Append(this.BitmapSize().ToString());
		stringBuilder.Append(", OffDibPen = ");
		stringBuilder.Append(this.BitsOffset().ToString());
		stringBuilder.Append(", UiBytesDibPen = ");
		stringBuilder.Append(this.BitsSize().ToString());
		stringBuilder.Append(", Pen = ");
		// The objects are appended through their ToString, so the byte lists print as whatever
		// their type's ToString returns rather than as their contents.
		stringBuilder.Append((object)this.LogPen());
		stringBuilder.Append(", ColorTable = ");
		stringBuilder.Append((object)this.BitmapInfo());
		stringBuilder.Append(", StyleBitmap = ");
		stringBuilder.Append((object)this.BitmapBits());

		return true;
	}

	/// <summary>
	/// Returns a value indicating whether two specified <see cref="ExtCreatePenRecord"/> objects are not equal.
	/// </summary>
	/// <param name="left">The first object to compare.</param>
	/// <param name="right">The second object to compare.</param>
	/// <returns><see langword="true"/> if <paramref name="left"/> does not equal <paramref name="right"/>; otherwise, <see langword="false"/>.</returns>
	public static bool operator !=(ExtCreatePenRecord left, ExtCreatePenRecord right) => !(left == right);

	/// <summary>
	/// Returns a value indicating whether two specified <see cref="ExtCreatePenRecord"/> objects are equal.
	/// </summary>
	/// <param name="left">The first object to compare.</param>
	/// <param name="right">The second object to compare.</param>
	/// <returns><see langword="true"/> if left and right are equal; otherwise, <see langword="false"/>.</returns>
	public static bool operator ==(ExtCreatePenRecord left, ExtCreatePenRecord right) => left is object ? left.Equals(right) : right is null;

	/// <summary/>
	public override int GetHashCode()
	{
		int num = base.GetHashCode();
		// Combines the fields in the same order that Equals compares them. The byte lists use the
		// default comparer for their type, which compares by reference unless that type overrides
		// equality.
		num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(penIndex);
		num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bitmapOffset);
		num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bitmapSize);
		num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bitsOffset);
		num = num * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bitsSize);
		num = num * -1521134295 + EqualityComparer<ResourceContext>.Default.GetHashCode(logPen);
		num = num * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(bitmapInfo);
		num = num * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(bitmapBits);
		return num;
	}

	/// <summary/>
	public override bool Equals(object obj) => Equals(obj as ExtCreatePenRecord);

	/// <summary/>
	public sealed override bool Equals(Box metaRecord) => Equals((object)metaRecord);

	/// <summary/>
	public bool Equals(ExtCreatePenRecord other) => ReferenceEquals(this, other) || other is object && base.Equals((Box)other) && EqualityComparer<uint>.Default.Equals(penIndex, other.penIndex) && EqualityComparer<uint>.Default.Equals(bitmapOffset, other.bitmapOffset) && EqualityComparer<uint>.Default.Equals(bitmapSize, other.bitmapSize) && EqualityComparer<uint>.Default.Equals(bitsOffset, other.bitsOffset) && EqualityComparer<uint>.Default.Equals(bitsSize, other.bitsSize) && EqualityComparer<ResourceContext>.Default.Equals(logPen, other.logPen) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(bitmapInfo, other.bitmapInfo) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(bitmapBits, other.bitmapBits);

	/// <summary/>
	public override ExtCreatePenRecord Copy() => new ExtCreatePenRecord(this);
}
