/*
 * Holds several small helpers used by the library's layout, chart, formula, font, image and
 * storage code; they share no state with each other. EditorRect carries rectangle geometry for
 * layout and supports vertical fitting, union and top trimming. ChartDataLabels2 places each
 * slice's label on concentric rings, one ring per series group. OperandResolver turns formula
 * operands into numbers, blanks or errors according to a bit mask of options. StorageNode builds
 * an in-memory tree of storages and streams that SaveTo copies into a CompoundDocument and writes
 * out, while the remaining types decode image headers, pick codecs and read text tokens.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Mutable rectangle stored as left, top, width and height; the right and bottom edges are always
/// derived as left + width and top + height.
/// </summary>
internal sealed class EditorRect : EditorContext
{
	private double left;

	private double top;

	private double width;

	private double height;

	internal EditorRect(double left, double top, double width, double height)
	{
		SetLeft(left);
		SetTop(top);
		SetWidth(width);
		SetHeight(height);
	}

	internal EditorRect(EditorRect other)
		: this(other.GetLeft(), other.GetTop(), other.GetWidth(), other.GetHeight())
	{
	}

	/// <summary>
	/// Cuts a full-width horizontal band of the given height starting at vertical position offset,
	/// or returns null when the band would pass the bottom edge by more than 0.001. With top 0 and
	/// height 100, offset 90 and size 10.0005 still fit, but size 10.002 does not. Only the bottom
	/// edge is checked, so an offset above top is accepted.
	/// </summary>
	internal override EditorRect SplitWidth(double offset, double size)
	{
		if (offset + size > GetTop() + GetHeight() + 0.001)
		{
			return null;
		}
		return new EditorRect(GetLeft(), offset, GetWidth(), size);
	}

	/// <summary>
	/// Applies the same bottom-edge test as SplitWidth without building a rectangle, so the two
	/// always agree about whether a band fits.
	/// </summary>
	internal override bool CanFit(double offset, double size)
	{
		return offset + size <= GetTop() + GetHeight() + 0.001;
	}

	[SpecialName]
	internal override double GetLeft()
	{
		return left;
	}

	[SpecialName]
	internal override void SetLeft(double value)
	{
		left = value;
	}

	[SpecialName]
	internal override double GetTop()
	{
		return top;
	}

	[SpecialName]
	internal override void SetTop(double value)
	{
		top = value;
	}

	[SpecialName]
	internal override double GetWidth()
	{
		return width;
	}

	[SpecialName]
	internal override void SetWidth(double value)
	{
		width = value;
	}

	[SpecialName]
	internal override double GetHeight()
	{
		return height;
	}

	[SpecialName]
	internal override void SetHeight(double value)
	{
		height = value;
	}

	/// <summary>
	/// A null argument returns this same instance rather than a copy, so changing the result then
	/// changes this rectangle too.
	/// </summary>
	internal override EditorContext Union(EditorContext other)
	{
		if (other == null)
		{
			return this;
		}
		EditorRect result = new EditorRect(this);
		result.UnionWith(other);
		return result;
	}

	/// <summary>
	/// Grows this rectangle in place to the smallest box holding both. For example, (0,0,10,10)
	/// joined with (5,5,10,10) yields right 15 and bottom 15, giving (0,0,15,15).
	/// </summary>
	internal override void UnionWith(EditorContext other)
	{
		if (other == null)
		{
			return;
		}
		double newTop = Math.Min(GetTop(), other.GetTop());
		double newLeft = Math.Min(GetLeft(), other.GetLeft());
		double newRight = Math.Max(GetLeft() + GetWidth(), other.GetLeft() + other.GetWidth());
		double newBottom = Math.Max(GetTop() + GetHeight(), other.GetTop() + other.GetHeight());
		SetBounds(newLeft, newTop, newRight - newLeft, newBottom - newTop);
	}

	internal override EditorContext Trim(double amount)
	{
		EditorRect result = new EditorRect(this);
		result.TrimInPlace(amount);
		return result;
	}

	/// <summary>
	/// Moves the top edge down by amount and shrinks the height to match, clamping the height at
	/// zero. Top 10, height 5 and amount 8 give top 18 and height 0; the top itself is not clamped.
	/// </summary>
	internal override void TrimInPlace(double amount)
	{
		SetBounds(GetLeft(), GetTop() + amount, GetWidth(), Math.Max(GetHeight() - amount, 0.0));
	}

	internal static EditorRect FromBounds(ClipRegion region)
	{
		return new EditorRect(region.GetLeft(), region.GetTop(), region.GetWidth(), region.GetHeight());
	}

	/// <summary>
	/// Sets all four values in turn through the overridable setters, which is also how the
	/// constructors fill the fields.
	/// </summary>
	internal void SetBounds(double left, double top, double width, double height)
	{
		SetLeft(left);
		SetTop(top);
		SetWidth(width);
		SetHeight(height);
	}
}
internal sealed class ChannelConfigurator : FlagMapBase
{
	public static string ChannelBitsKey = StringTable.GetLabel(-535570467);

	public static string DepthBitsKey = StringTable.GetLabel(-535570489);

	/// <summary>
	/// Keeps the raw value and splits out bit 2 as a one-bit value and bits 3 and 4 as a two-bit
	/// value. For value 28 (binary 11100), the first key gets 1 and the second gets 3.
	/// </summary>
	public override void Decode(int value)
	{
		flagBits = value;
		nameToBit[ChannelBitsKey] = (value >> 2) & 1;
		nameToBit[DepthBitsKey] = (value >> 3) & 3;
		if (RecordParser2.Verbose)
		{
			Console.WriteLine(nameToBit);
		}
	}
}
/// <summary>
/// Fixed-layout header of 21 unsigned 32-bit words, filled in stream order, so the field order must
/// match the byte layout.
/// </summary>
internal readonly struct ImageHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot01;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot02;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot03;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot04;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint photometricType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot06;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot07;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot08;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot09;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot10;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot11;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot12;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot13;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot14;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot15;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot16;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot17;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot18;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot19;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot20;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly uint slot21;

	/// <summary>
	/// Reads the words big-endian from the start of data, one after another, which consumes 84
	/// bytes; the stream is disposed even if a read throws.
	/// </summary>
	public ImageHeader(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			slot01 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot02 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot03 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot04 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			photometricType = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot06 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot07 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot08 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot09 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot10 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot11 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot12 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot13 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot14 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot15 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot16 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot17 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot18 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot19 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot20 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
			slot21 = StreamHelper2.ReadUInt32BigEndian(memoryStream);
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
	}

	/// <summary>
	/// Maps only three values of the fifth word to a color space. Any other value returns
	/// ColorSpaceKind cast from -1, and callers have to check for that.
	/// </summary>
	public ColorSpaceKind GetColorSpace()
	{
		switch (photometricType)
		{
		case 1196573017u:
			return ColorSpaceKind.Gray;
		case 1380401696u:
			return ColorSpaceKind.Rgb;
		case 1129142603u:
			return ColorSpaceKind.Cmyk;
		default:
			return (ColorSpaceKind)(-1);
		}
	}
}
internal sealed class ChartDataLabels2 : ChartLabelLayout
{
	internal ChartDataLabels2(ChartContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// Splits the annulus between the hole and the outer edge into equal rings, one per group in
	/// order, and places each label along the middle angle of its slice. Does nothing when there
	/// are no groups.
	/// </summary>
	internal override void OnLayoutChanged()
	{
		ChartModel2 model = (ChartModel2)GetContext().GetModel();
		if (model.Groups.Length == 0)
		{
			return;
		}
		// With a hole fraction of 0.5 and two groups, each ring is 0.25 wide: the first group
		// spans 0.5 to 0.75 and the second spans 0.75 to 1.0 of the radius.
		double ringStart = model.GetHoleSize().GetValue().ToFraction();
		double ringWidth = (1.0 - ringStart) / (double)model.Groups.Length;
		SolverContext[] groups = model.Groups;
		foreach (SolverContext group in groups)
		{
			if (group == null || group.Graph?.Labels == null)
			{
				continue;
			}
			// Labels are matched to points by index, so Points needs a DataPointValue at each
			// index that has a non-null label.
			for (int j = 0; j < group.Graph.Labels.Length; j++)
			{
				PlotOptions label = group.Graph.Labels[j];
				if (label == null)
				{
					continue;
				}
				DataPointValue point = (DataPointValue)group.Points[j];
				// The mid-angle of the slice, converted from degrees to radians for Math.Cos and
				// Math.Sin.
				double angle = (point.StartAngle + point.SweepAngle / 2.0) * 0.017453292519943295;
				Vector2 center = PointFactory.CreatePoint(point.Bounds.GetLeft() + point.Bounds.GetWidth() / 2.0, point.Bounds.GetTop() + point.Bounds.GetHeight() / 2.0);
				double radius = point.Bounds.GetWidth() / 2.0;
				double distance = 0.0;
				double direction = 0.0;
				// distance is the radial position of the label's anchor, and direction pushes the
				// label box outward (+1) or inward (-1) from it. Positions not listed leave both
				// at zero, which puts the label at the center of the bounds.
				switch (group.Graph.Position)
				{
				case LabelPosition.InsideEnd:
					distance = radius * (ringStart + ringWidth);
					direction = -1.0;
					break;
				case LabelPosition.Center:
					distance = radius * (ringStart + ringWidth / 2.0);
					break;
				case LabelPosition.InsideBase:
					distance = radius * ringStart;
					direction = 1.0;
					break;
				case LabelPosition.OutsideEnd:
					distance = radius * (ringStart + ringWidth);
					direction = 1.0;
					break;
				}
				double cos = Math.Cos(angle);
				double sin = Math.Sin(angle);
				double halfWidth = label.GetWidth() / 2.0;
				double halfHeight = label.GetHeight() / 2.0;
				// Centers the label on the radial point and then shifts it by its half size plus a
				// 6-unit gap along the angle, so its edge clears the ring boundary instead of its
				// center sitting on it.
				label.SetLeft(center.X - halfWidth + cos * distance + direction * cos * (halfWidth + 6.0));
				label.SetTop(center.Y - halfHeight + sin * distance + direction * sin * (halfHeight + 6.0));
				label.Arrange(label.GetFormat(), point.Bounds, null, null);
			}
			// The next group's ring starts where this one ended.
			ringStart += ringWidth;
		}
	}
}
internal sealed class OperandResolver
{
	/// <summary>
	/// Bit mask of options: 1 parses direct strings, 2 keeps direct booleans, 4 turns blanks into
	/// zero, 8 parses strings read through references, 0x10 keeps referenced booleans, 0x20 turns
	/// referenced blanks into zero, and 0x800 makes unparsed direct strings an error.
	/// </summary>
	private int flags;

	public OperandResolver(int flags)
	{
		this.flags = flags;
	}

	/// <summary>
	/// Turns a null operand into a blank. Numbers and errors pass through unchanged, while
	/// booleans, strings and references are coerced by the flags. Any other type except a blank
	/// throws.
	/// </summary>
	public Expression Resolve(Expression operand)
	{
		Expression result = null;
		if (operand == null)
		{
			result = BlankCellValue.Instance;
		}
		else if (operand is NumberValue)
		{
			result = operand;
		}
		else if (operand is BooleanOperand)
		{
			// When bit 2 is clear, a boolean is treated like an ignored value, giving zero if bit
			// 4 is set and blank otherwise.
			if ((flags & 2) <= 0)
			{
				result = BlankOrZero(4);
			}
			else
			{
				result = (FloatValue)operand;
			}
		}
		else if (operand is StringPtg)
		{
			result = ResolveString((StringPtg)operand);
		}
		else if (operand is ReferenceValue)
		{
			result = ResolveReference((ReferenceValue)operand);
		}
		else if (operand is ErrorValue)
		{
			result = operand;
		}
		else
		{
			if (!(operand is BlankCellValue))
			{
				throw new Exception(StringTable.GetLabel(-535697134) + operand.GetType()?.ToString());
			}
			result = BlankOrZero(4);
		}
		return result;
	}

	/// <summary>
	/// Returns zero when any bit of mask is set in flags, and blank otherwise.
	/// </summary>
	private Expression BlankOrZero(int mask)
	{
		if ((flags & mask) <= 0)
		{
			return BlankCellValue.Instance;
		}
		return NumberValue.Zero;
	}

	/// <summary>
	/// Looks only at the first item of the reference and applies the reference-specific bits (8,
	/// 0x10, 0x20) instead of the direct ones.
	/// </summary>
	private Expression ResolveReference(ReferenceValue reference)
	{
		Expression item = reference.GetItem(0);
		if (item is NumberValue)
		{
			return item;
		}
		if (item is BooleanOperand)
		{
			if ((flags & 0x10) <= 0)
			{
				return BlankCellValue.Instance;
			}
			return item;
		}
		if (item is StringPtg)
		{
			return ResolveReferencedString((StringPtg)item);
		}
		if (item is ErrorValue)
		{
			return item;
		}
		if (item is BlankCellValue)
		{
			return BlankOrZero(32);
		}
		throw new Exception(StringTable.GetLabel(-535697113) + item.GetType().Name + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// With bit 1 set, text that fails to parse (NaN) becomes an error value. Without it, bit 0x800
	/// yields an error, and otherwise the string is treated as blank or zero by bit 4.
	/// </summary>
	private Expression ResolveString(StringPtg text)
	{
		if ((flags & 1) > 0)
		{
			double value = ValueConverter3.ParseDouble(text.GetName());
			if (double.IsNaN(value))
			{
				return ErrorValue.Value;
			}
			return new NumberValue(value);
		}
		if ((flags & 0x800) > 0)
		{
			return ErrorValue.Value;
		}
		return BlankOrZero(4);
	}

	/// <summary>
	/// Referenced text becomes a blank, not zero, when bit 8 is clear.
	/// </summary>
	private Expression ResolveReferencedString(StringPtg text)
	{
		if ((flags & 8) > 0)
		{
			double value = ValueConverter3.ParseDouble(text.GetName());
			if (double.IsNaN(value))
			{
				return ErrorValue.Value;
			}
			return new NumberValue(value);
		}
		return BlankCellValue.Instance;
	}
}
internal static class ErrorRule
{
	/// <summary>
	/// Seeks to the subtable start and reads a 16-bit format word. Format 1 builds an IndexedLoader
	/// from the fields that follow; any other format gives an EmptyRule.
	/// </summary>
	public static ShadingFillBase Load(ByteReader reader, long offset, LookupFlags flags)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ShadingFillBase result = ((reader.ReadUInt16() != 1) ? ((ShadingFillBase)new EmptyRule()) : ((ShadingFillBase)IndexedLoader.ReadFields(reader, offset, flags)));
		return result;
	}

	internal sealed class IndexedLoader : ShadingFillBase
	{
		private readonly ItemLoader primaryCoverage;

		private readonly ItemLoader secondaryCoverage;

		private readonly LookupRecordList records;

		private readonly RecordTable4 anchorTable;

		public IndexedLoader(ItemLoader primaryCoverage, ItemLoader secondaryCoverage, LookupRecordList records, RecordTable4 anchorTable, LookupFlags flags)
			: base(flags)
		{
			this.primaryCoverage = primaryCoverage;
			this.secondaryCoverage = secondaryCoverage;
			this.records = records;
			this.anchorTable = anchorTable;
		}

		/// <summary>
		/// Expects the reader to sit just after the format word. The five 16-bit fields must be
		/// read in this order, and every offset among them is relative to the subtable start.
		/// </summary>
		public static ErrorRule.IndexedLoader ReadFields(ByteReader reader, long offset, LookupFlags flags)
		{
			ushort primaryOffset = reader.ReadUShort();
			ushort secondaryOffset = reader.ReadUShort();
			ushort classCount = reader.ReadUInt16();
			ushort recordsOffset = reader.ReadUShort();
			ushort tableOffset = reader.ReadUShort();
			ItemLoader primary = ItemLoader.ReadItem(reader, offset + primaryOffset);
			ItemLoader secondary = ItemLoader.ReadItem(reader, offset + secondaryOffset);
			LookupRecordList recordList = new LookupRecordList(reader, offset + recordsOffset);
			RecordTable4 table = new RecordTable4(reader, classCount, offset + (long)tableOffset);
			return new ErrorRule.IndexedLoader(primary, secondary, recordList, table, flags);
		}

		/// <summary>
		/// Tries to attach the glyph at index to the glyph just before it. Returns false unless
		/// both coverage lookups match, the previous glyph passes RuleMatcher.IsBaseGlyph and the
		/// ligature rule allows it; otherwise it applies the anchor and returns true.
		/// </summary>
		public override bool FillPixels(SheetDataBase data, CellRef cell, ItemCollection5 glyphs, FourCharTag tag, int index, int count)
		{
			// Glyph id 0 never matches.
			ushort glyphId = glyphs[index].GetGlyphId();
			if (glyphId == 0)
			{
				return false;
			}
			int coverageIndex = primaryCoverage.Load(glyphId);
			if (coverageIndex == -1)
			{
				return false;
			}
			// The first glyph has no predecessor to attach to.
			if (index < 1)
			{
				return false;
			}
			int previousIndex = index - 1;
			ushort previousGlyphId = glyphs[previousIndex].GetGlyphId();
			GlyphInfo2 previous = glyphs[previousIndex];
			if (!RuleMatcher.IsBaseGlyph(data, previousGlyphId, previous))
			{
				return false;
			}
			bool matches = false;
			GlyphInfo2 current = glyphs[index];
			// The two glyphs attach only if they belong to the same ligature and, inside a
			// ligature, to the same component. Otherwise one of them must be a ligature glyph with
			// component index at most zero.
			if (current.GetLigatureId() == previous.GetLigatureId())
			{
				if (current.GetLigatureId() <= 0)
				{
					matches = true;
				}
				else if (current.GetComponentIndex() == previous.GetComponentIndex())
				{
					matches = true;
				}
			}
			else if ((current.GetLigatureId() > 0 && current.GetComponentIndex() <= 0) || (previous.GetLigatureId() > 0 && previous.GetComponentIndex() <= 0))
			{
				matches = true;
			}
			if (!matches)
			{
				return false;
			}
			// The previous glyph's coverage index selects the anchor row, while the current
			// glyph's record tag selects the anchor within that row.
			int secondaryIndex = secondaryCoverage.Load(previousGlyphId);
			if (secondaryIndex == -1)
			{
				return false;
			}
			TableRecord record = records.GetRecords()[coverageIndex];
			RuleAnchor anchor = anchorTable.Records()[secondaryIndex].GetAnchors()[record.GetTag()];
			RuleMatcher.ApplyAnchor(data, glyphs, index, anchor, record, previousIndex);
			return true;
		}
	}
}
internal static class CodecFactory
{
	/// <summary>
	/// Only the Deflate and Lzw decoders receive mode, and only Deflate receives option.
	/// </summary>
	public static StreamChannel CreateDecoder(Codec codec, Stream stream, MemoryAllocator allocator, int width, int height, OptionTypeThree option, CompressionMode2 mode)
	{
		switch (codec)
		{
		// These codecs, and any unlisted value other than OldDeflate, fall through to the
		// Unsupported exception.
		case Codec.None:
		case Codec.OldJpeg:
		case Codec.ItuTRecT82:
		case Codec.ItuTRecT43:
			break;
		case Codec.Jpeg:
			// Always passes CompressionMode2.None, whatever mode was requested.
			return new JpegWriter(stream, allocator, width, height, CompressionMode2.None);
		case Codec.PackBits:
			return new PackBitsStream(stream, allocator, width, height);
		case Codec.Deflate:
			return new DeflateChannel(stream, allocator, width, height, mode, option);
		case Codec.Lzw:
			return new WrappedStream(stream, allocator, width, height, mode);
		case Codec.CcittGroup3Fax:
			return new Group3FaxStream(stream, allocator, width, height, false);
		case Codec.CcittGroup4Fax:
			return new FaxDecoderStream(stream, allocator, width, height);
		// Shares Group3FaxStream with Group 3 fax and differs only by the true flag.
		case Codec.Ccitt1D:
			return new Group3FaxStream(stream, allocator, width, height, true);
		default:
			if (codec != Codec.OldDeflate)
			{
				break;
			}
			return new StreamWrapper2(stream, allocator, width, height);
		}
		throw CodecErrors.Unsupported(codec.ToString());
	}
}
internal sealed class DividePtg : OperatorBase2
{
	/// <summary>
	/// Shared single instance; the private constructor blocks any other.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static OperatorBase2 Instance = new DividePtg();

	private DividePtg()
	{
	}

	[SpecialName]
	protected override byte GetCodeLength()
	{
		return 6;
	}

	[SpecialName]
	public override int GetPartCount()
	{
		return 2;
	}

	/// <summary>
	/// Writes the two operand texts around a slash; parts must hold at least two entries. For
	/// ["A1", "B2"] the result is "A1/B2".
	/// </summary>
	public override string JoinWithSlash(string[] parts)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(parts[0]);
		stringBuilder.Append('/');
		stringBuilder.Append(parts[1]);
		return stringBuilder.ToString();
	}
}
internal sealed class StorageNode : StyleDescriptor, IEnumerable
{
	/// <summary>
	/// Child storages and streams, kept in insertion order; names are not forced to be unique.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArrayList children = new ArrayList();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public StyleDescriptor this[string name]
	{
		// Linear search that returns the first child with the given name, or null if none has it.
		get
		{
			foreach (StyleDescriptor item in children)
			{
				if (item.GetLabel() == name)
				{
					return item;
				}
			}
			return null;
		}
		// Replaces the first child with that name, or appends the value if no child has it.
		set
		{
			for (int i = 0; i < children.Count; i++)
			{
				if (((StyleDescriptor)children[i]).GetLabel() == name)
				{
					children[i] = value;
					return;
				}
			}
			children.Add(value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public StyleDescriptor this[int index] => (StyleDescriptor)children[index];

	internal StorageNode(string name)
		: base(name)
	{
	}

	/// <summary>
	/// Same as Remove but throws CompoundFileException when no child has the name.
	/// </summary>
	public void RemoveRequired(string name)
	{
		if (!Remove(name))
		{
			throw new CompoundFileException(StringTable.GetLabel(-535784723));
		}
	}

	/// <summary>
	/// Removes only the first child with a matching name.
	/// </summary>
	public bool Remove(string name)
	{
		for (int i = 0; i < children.Count; i++)
		{
			if (((StyleDescriptor)children[i]).GetLabel() == name)
			{
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveAt(int index)
	{
		children.RemoveAt(index);
	}

	public int GetCount()
	{
		return children.Count;
	}

	public IEnumerator GetEnumerator()
	{
		return children.GetEnumerator();
	}

	/// <summary>
	/// The Add methods append even if the name already exists, so the name indexer then sees only
	/// the first of the duplicates. The Set methods replace the existing child instead.
	/// </summary>
	public StorageNode AddGroup(string name)
	{
		StorageNode node = new StorageNode(name);
		children.Add(node);
		return node;
	}

	public StorageNode SetGroup(string name)
	{
		StorageNode node = new StorageNode(name);
		this[name] = node;
		return node;
	}

	public StreamNode AddData(string name, byte[] data)
	{
		StreamNode node = new StreamNode(name, data);
		children.Add(node);
		return node;
	}

	public StreamNode SetData(string name, byte[] data)
	{
		StreamNode node = new StreamNode(name, data);
		this[name] = node;
		return node;
	}

	/// <summary>
	/// The stream's bytes come from producer rather than from an array given now; length is fixed
	/// up front.
	/// </summary>
	public StreamNode AddDataWithWriter(string name, int length, BytesProducer producer)
	{
		StreamNode node = new StreamNode(name, length, producer);
		children.Add(node);
		return node;
	}

	public void Visit(NodeHandler handler)
	{
		VisitWithState(handler, null);
	}

	/// <summary>
	/// states holds one slot per depth. Slot 0 carries the caller's state and slot 1 is reserved
	/// for the first level, so a handler at depth d reads its parent's entry at d - 1 and may store
	/// one for its children at d.
	/// </summary>
	public void VisitWithState(NodeHandler handler, object state)
	{
		ArrayList states = new ArrayList();
		states.Add(state);
		states.Add(null);
		VisitRecursive(1, handler, states);
	}

	/// <summary>
	/// Copies the whole tree of source under this node, passing this as the depth-0 state so
	/// CopyNode knows where to add the top-level children. Unless skipFlush is set, it then calls
	/// Flush on every stream in this tree.
	/// </summary>
	public void AttachTo(StorageNode source, bool skipFlush)
	{
		if (source == null)
		{
			throw new CompoundFileException(StringTable.GetLabel(-535784955));
		}
		source.VisitWithState(new NodeHandler(CopyNode), this);
		if (!skipFlush)
		{
			FlushAll();
		}
	}

	public void FlushAll()
	{
		Visit(new NodeHandler(FlushNode));
	}

	internal void AddChild(StyleDescriptor child)
	{
		children.Add(child);
	}

	/// <summary>
	/// Depth-first traversal. A handler can stop everything (Continue false), skip a storage's
	/// children (Recurse false) or skip the remaining siblings at this level (ContinueSiblings
	/// false). A false return passes the full stop up through every level.
	/// </summary>
	internal bool VisitRecursive(int depth, NodeHandler handler, ArrayList states)
	{
		foreach (StyleDescriptor item in this)
		{
			// The handler gets a fixed-size view of states, so it can set slots but not add or
			// remove them. The list only grows and shrinks here, around each recursion.
			NodeEventArgs args = new NodeEventArgs(item, this, depth, true, true, true, ArrayList.FixedSize(states));
			handler(args);
			if (!args.GetContinue())
			{
				return false;
			}
			if (args.GetRecurse() && item is StorageNode)
			{
				StorageNode group = (StorageNode)item;
				// Opens the slot for the child level before descending and drops it afterwards,
				// which keeps the count of states at depth + 1 for the handler.
				states.Add(null);
				bool result = group.VisitRecursive(depth + 1, handler, states);
				states.RemoveAt(states.Count - 1);
				if (!result)
				{
					return false;
				}
			}
			if (!args.GetContinueSiblings())
			{
				break;
			}
		}
		return true;
	}

	private static void FlushNode(NodeEventArgs args)
	{
		StreamNode node = args.GetNode() as StreamNode;
		if (node != null)
		{
			node.Flush();
		}
	}

	private static void CopyNode(NodeEventArgs args)
	{
		// Finds the copy of this node's parent in the slot its own handler call filled. A copied
		// storage is stored in slot depth so that its children, one level deeper, find it as their
		// parent.
		StorageNode parent = (StorageNode)args.GetStates()[args.GetDepth() - 1];
		if (args.GetNode() is StreamNode node)
		{
			// The new stream reads its bytes from the source node through DataHolder when the
			// producer is called, not at copy time.
			DataHolder holder = new DataHolder(node);
			parent.AddDataWithWriter(node.GetLabel(), node.GetLength(), new BytesProducer(holder.GetBytes));
			return;
		}
		StorageNode group = args.GetNode() as StorageNode;
		args.GetStates()[args.GetDepth()] = parent.AddGroup(group.GetLabel());
	}

	/// <summary>
	/// FileMode.Create overwrites an existing file; the file stream is disposed even if saving
	/// fails.
	/// </summary>
	public void SaveToFile(string path)
	{
		FileStream fileStream = new FileStream(path, FileMode.Create);
		try
		{
			SaveTo(fileStream);
		}
		finally
		{
			((IDisposable)fileStream).Dispose();
		}
	}

	/// <summary>
	/// Copies this tree into a new CompoundDocument's root without flushing, then writes it to
	/// stream. The document is disposed afterwards, even if saving fails.
	/// </summary>
	public void SaveTo(Stream stream)
	{
		CompoundDocument document = new CompoundDocument();
		try
		{
			document.GetRoot().AttachTo(this, true);
			document.Save(stream);
		}
		finally
		{
			((IDisposable)document).Dispose();
		}
	}

	/// <summary>
	/// Ties a producer callback to a source stream node; the target argument is ignored.
	/// </summary>
	private sealed class DataHolder
	{
		private StreamNode node;

		public DataHolder(StreamNode node)
		{
			this.node = node;
		}

		public byte[] GetBytes(StreamNode target)
		{
			return node.GetData();
		}
	}
}
internal abstract class BaseTransformPattern : ForwardingFilter, IBitSet, ICounterSet
{
	protected internal static readonly string NewLineText = Environment.NewLine;

	/// <summary>
	/// A single row of four option keys, the second of which is null. Create checks header
	/// properties against the first column.
	/// </summary>
	private static readonly string[][] optionKeys = new string[1][]
	{
		new string[4]
		{
			StringTable.GetLabel(-535566402),
			null,
			StringTable.GetLabel(-535566427),
			StringTable.GetLabel(-535566353)
		}
	};

	protected internal IntGrid[] coefficientBlocks;

	protected internal FloatBuffer[] quantTables;

	protected internal IntGrid[] auxBlocks;

	protected internal FloatBuffer[] auxTables;

	protected internal int[][] mcuIndices;

	protected internal float[][] scaleFactors;

	protected internal float[][] ratioFactors;

	protected internal int[][] offsetIndices;

	protected internal int[] shiftAmounts;

	protected internal int[] maskValues;

	protected internal int[] precisions;

	protected internal ArgumentDictionary colorTable;

	protected internal Jp2Header options;

	protected internal int componentCount;

	protected internal IBitSet source;

	protected internal LayoutResult[] tiles;

	protected internal DecodeState state;

	/// <summary>
	/// The state object is created first. InitBuffers has to run after source and options are
	/// assigned because it reads both.
	/// </summary>
	protected internal BaseTransformPattern(IBitSet source, Jp2Header header)
		: base(source)
	{
		InitState();
		this.source = source;
		options = header;
		InitBuffers();
	}

	private void InitState()
	{
		state = new DecodeState(this);
	}

	public static string[][] GetDefaultNames()
	{
		return optionKeys;
	}

	/// <summary>
	/// Allocates an int[] for rank 3 or a float[] for rank 4 only when the current buffer is
	/// missing or smaller than width × height. A larger buffer is kept, and any other rank throws.
	/// </summary>
	protected internal static void EnsureBuffer(LayoutResult result)
	{
		switch (result.Rank())
		{
		case 3:
			if (result.Data() == null || ((int[])result.Data()).Length < result.Width * result.Height)
			{
				result.Data(new int[result.Width * result.Height]);
			}
			break;
		case 4:
			if (result.Data() == null || ((float[])result.Data()).Length < result.Width * result.Height)
			{
				result.Data(new float[result.Width * result.Height]);
			}
			break;
		default:
			throw new ArgumentException(StringTable.GetLabel(-535566567));
		}
	}

	/// <summary>
	/// Copies size and position from template but resets the offset to 0 and sets the scan width to
	/// the width, so the target buffer is tightly packed.
	/// </summary>
	protected internal static void CopyDimensions(LayoutResult target, LayoutResult template)
	{
		target.Offset = 0;
		target.Height = template.Height;
		target.Width = template.Width;
		target.X = template.X;
		target.Y = template.Y;
		target.ScanWidth = template.Width;
		EnsureBuffer(target);
	}

	/// <summary>
	/// An ICC-based transform takes precedence whenever the color-spec method is Discard. Otherwise
	/// the header's color space picks the transform; Unknown yields null and unlisted spaces throw.
	/// </summary>
	public static IBitSet Create(IBitSet source, Jp2Header header)
	{
		header.properties.ValidateKeysByPrefix('I', ArgumentDictionary.FirstColumns(optionKeys));
		if (header.GetColorSpecMethod() == Jp2Header.ColorSpace.Discard)
		{
			return IccProfileTransform.Create(source, header);
		}
		switch (header.GetHeader())
		{
		case Jp2Header.ColorSpace.Discard:
			return IndexedSpanPattern.Create(source, header);
		case Jp2Header.ColorSpace.GreyScale:
			return IndexedSpanPattern.Create(source, header);
		case Jp2Header.ColorSpace.sYCC:
			return YCbCrConverter.Create2(source, header);
		case Jp2Header.ColorSpace.esRGB:
			return QuantizedTransform.Create(source, header);
		case Jp2Header.ColorSpace.Unknown:
			return null;
		default:
			throw new ColorSpaceException(StringTable.GetLabel(-535566531));
		}
	}

	/// <summary>
	/// Builds one entry per component in every per-component array, using the source's component
	/// count.
	/// </summary>
	private void InitBuffers()
	{
		colorTable = options.properties;
		componentCount = source.GetSeventhCount();
		shiftAmounts = new int[componentCount];
		maskValues = new int[componentCount];
		precisions = new int[componentCount];
		tiles = new LayoutResult[componentCount];
		coefficientBlocks = new IntGrid[componentCount];
		quantTables = new FloatBuffer[componentCount];
		auxBlocks = new IntGrid[componentCount];
		auxTables = new FloatBuffer[componentCount];
		mcuIndices = new int[componentCount][];
		scaleFactors = new float[componentCount][];
		offsetIndices = new int[componentCount][];
		ratioFactors = new float[componentCount][];
		mcuIndices = new int[componentCount][];
		scaleFactors = new float[componentCount][];
		for (int i = 0; i < componentCount; i++)
		{
			// For a component limit of 8, the shift amount is 1 << 7 = 128 and the mask is (1 <<
			// 8) - 1 = 255.
			shiftAmounts[i] = 1 << (source.GetCountLimit(i) - 1);
			maskValues[i] = (1 << source.GetCountLimit(i)) - 1;
			precisions[i] = source.GetBitDepth(i);
			coefficientBlocks[i] = new IntGrid();
			quantTables[i] = new FloatBuffer();
			auxBlocks[i] = new IntGrid();
			auxBlocks[i].FractionBits = coefficientBlocks[i].FractionBits;
			auxTables[i] = new FloatBuffer();
			auxTables[i].FractionBits = quantTables[i].FractionBits;
		}
	}

	public virtual int GetBitDepth(int component)
	{
		return source.GetBitDepth(component);
	}

	public virtual LayoutResult TransformBlock(LayoutResult block, int component)
	{
		return source.TransformBlock(block, component);
	}

	public void Finish()
	{
	}

	public bool ShouldStop(int component)
	{
		return false;
	}

	public virtual LayoutResult TransformInternal(LayoutResult block, int component)
	{
		return source.TransformInternal(block, component);
	}

	/// <summary>
	/// Snapshot of a block's geometry, used to tell whether a later block has the same layout.
	/// </summary>
	protected internal sealed class DecodeState
	{
		private BaseTransformPattern owner;

		/// <summary>
		/// -1 in every field means no block has been recorded yet.
		/// </summary>
		private int height = -1;

		private int width = -1;

		private int x = -1;

		private int y = -1;

		private int offset = -1;

		private int scanWidth = -1;

		public DecodeState(BaseTransformPattern owner)
		{
			SetOwner(owner);
			Reset();
		}

		public DecodeState(BaseTransformPattern owner, LayoutResult block)
		{
			SetOwner(owner);
			CopyFrom(block);
		}

		private void SetOwner(BaseTransformPattern value)
		{
			owner = value;
		}

		public BaseTransformPattern GetOwner()
		{
			return owner;
		}

		public void CopyFrom(LayoutResult block)
		{
			height = block.Height;
			width = block.Width;
			x = block.X;
			y = block.Y;
			offset = block.Offset;
			scanWidth = block.ScanWidth;
		}

		public void Reset()
		{
			height = (width = (x = (y = (offset = (scanWidth = -1)))));
		}

		/// <summary>
		/// True only when all six values are equal, so two reset states match each other.
		/// </summary>
		public bool Matches(DecodeState other)
		{
			if (height == other.height && width == other.width && x == other.x && y == other.y && offset == other.offset)
			{
				return scanWidth == other.scanWidth;
			}
			return false;
		}
	}
}
internal static class StreamParsing
{
	/// <summary>
	/// Skips whitespace bytes (tab, line feed, carriage return, space) and comments that run from
	/// byte 35 ('#') to the next line feed. It then steps back one byte so the next read returns
	/// the first meaningful byte. Returns false at end of stream, including inside a comment.
	/// </summary>
	public static bool SkipWhitespace(this InputStream stream)
	{
		while (true)
		{
			int value = stream.ReadByte();
			if (value < 0)
			{
				return false;
			}
			if (value == 35)
			{
				int next;
				do
				{
					next = stream.ReadByte();
					if (next < 0)
					{
						return false;
					}
				}
				while (next != 10);
				// The comment's closing line feed is then handled as ordinary whitespace.
				value = next;
			}
			// The unsigned subtraction matches both 9 and 10 in one comparison.
			if ((uint)(value - 9) > 1u && value != 13 && value != 32)
			{
				break;
			}
		}
		stream.Seek(-1L, SeekOrigin.Current);
		return true;
	}

	/// <summary>
	/// Accumulates ASCII decimal digits until the first non-digit byte, which is consumed and not
	/// pushed back. A leading non-digit returns true with result 0. Reaching end of stream returns
	/// false, with result holding the digits read so far. Input "42 " gives 42 and true. There is
	/// no sign handling.
	/// </summary>
	public static bool ReadInteger(this InputStream stream, out int result)
	{
		result = 0;
		while (true)
		{
			int digit = stream.ReadByte();
			if (digit < 0)
			{
				return false;
			}
			digit -= 48;
			if ((uint)digit > 9u)
			{
				break;
			}
			result = result * 10 + digit;
		}
		return true;
	}
}
