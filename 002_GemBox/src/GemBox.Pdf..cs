/*
 * Holds several small internal types used in PDF, font and TIFF handling. CompositePath joins
 * child paths: it unions their bounds, flattens their curves into length-measured items and maps a
 * distance along the whole outline to a position. StructureBase, HeaderRecord, ClassSet and
 * RecordFactory read or write fixed binary records. TiffDirectory picks a TIFF pixel format and
 * writes image file directory entries, with large values stored after the entry table.
 * ShadingOwner, ResourceBinding and the remaining types link owners to items or just hold
 * settings.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

/// <summary>
/// Path made of other paths. All derived data (items, total length, bounds) is computed once in the
/// constructor from the child array, so the children must not change afterwards.
/// </summary>
internal sealed class CompositePath : DrawOptions, IScalableFontSource, IItemListProvider
{
	/// <summary>
	/// Child paths as passed in, kept without copying; GetPaths returns this same array.
	/// </summary>
	private readonly DrawOptions[] paths;
	/// <summary>
	/// One measured item per curve of every child, in child order then curve order; the distance
	/// lookup walks them in this order.
	/// </summary>
	private readonly List<IPageItem> items;
	/// <summary>
	/// Sum of all item lengths, used to wrap distances in the position lookup.
	/// </summary>
	private readonly float totalLength;
	/// <summary>
	/// Set to Mixed in the constructor and never changed, so Close always builds a new path.
	/// </summary>
	private readonly ClosureKind closure;
	private readonly BoundsF bounds;
	private PathStyle style;
	private float scale;

	/// <summary>
	/// Convenience form that wraps each point array as one polygon inside its own run sequence,
	/// giving a two-child composite.
	/// </summary>
	public CompositePath(FloatPoint2[] first, FloatPoint2[] second)
		: this(new DrawOptions[] { new RunSequence(new PathGeometry2[] { new Polygon(first) }), new RunSequence(new PathGeometry2[] { new Polygon(second) }) })
	{
	}

	/// <summary>
	/// A null sequence is passed on as a null array so the main constructor's guard rejects it.
	/// </summary>
	public CompositePath(IEnumerable<DrawOptions> paths)
		: this(paths != null ? paths.ToArray() : null)
	{
	}

	public CompositePath(params DrawOptions[] paths)
	{
		// Must be set before curves are measured, because each item is built with the value of
		// Scale(), so every item uses 1.
		scale = 1f;
		Guard2.RequireNotNull(paths, ResourceStrings.ResolveString(1898439342));
		this.paths = paths;
		items = new List<IPageItem>(this.paths.Length);
		if (paths.Length != 0)
		{
			// Starts from inverted extremes so the first child's edges always replace them.
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			float length = 0f;
			foreach (DrawOptions path in this.paths)
			{
				BoundsF pathBounds = path.Bounds;
				if (pathBounds.GetLeft() < minX)
				{
					minX = pathBounds.GetLeft();
				}
				if (pathBounds.GetRight() > maxX)
				{
					maxX = pathBounds.GetRight();
				}
				if (pathBounds.GetTop() < minY)
				{
					minY = pathBounds.GetTop();
				}
				if (pathBounds.GetBottom() > maxY)
				{
					maxY = pathBounds.GetBottom();
				}
				foreach (IEnabledState curve in path.GetCurves())
				{
					// The curve's enabled flag is stored on the item next to its points and
					// length.
					IPageItem item = new IPageItem(curve.GetPoints().Span, Scale(), curve.IsEnabled());
					length += item.GetLength();
					items.Add(item);
				}
			}
			totalLength = length;
			// Bounds are stored as origin plus size. For example, children spanning x 0..10 and x
			// 5..20 give left 0 and width 20.
			bounds = new BoundsF(minX, minY, maxX - minX, maxY - minY);
		}
		else
		{
			totalLength = 0f;
			// With no children the length is zero, which makes the distance lookup fail rather
			// than return a point.
			bounds = BoundsF.Empty;
		}
		closure = ClosureKind.Mixed;
	}

	public ClosureKind Closure => closure;

	public IEnumerable<DrawOptions> GetPaths()
	{
		return paths;
	}

	public BoundsF Bounds => bounds;

	public PathStyle Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public float Scale()
	{
		return scale;
	}

	public void Scale2(float value)
	{
		scale = value;
	}

	/// <summary>
	/// Identity matrices return this instance. Any other matrix yields a new composite whose
	/// children are transformed, so its style is unset and its scale is back to 1.
	/// </summary>
	public DrawOptions Transform(Matrix3x2 matrix)
	{
		if (matrix.IsIdentity)
		{
			return this;
		}
		DrawOptions[] transformed = new DrawOptions[paths.Length];
		int index = 0;
		foreach (DrawOptions path in GetPaths())
		{
			transformed[index++] = path.Transform(matrix);
		}
		return new CompositePath(transformed);
	}

	public void Apply(PathGeometry4.PathBuilder2 builder)
	{
		foreach (DrawOptions path in paths)
		{
			path.Apply(builder);
		}
	}

	/// <summary>
	/// Copies the curves into a new array on every call, so callers cannot change internal lists.
	/// </summary>
	public IEnumerable<IEnabledState> GetCurves()
	{
		List<IEnabledState> curves = new List<IEnabledState>();
		foreach (DrawOptions path in GetPaths())
		{
			curves.AddRange(path.GetCurves());
		}
		return curves.ToArray();
	}

	/// <summary>
	/// Closure is always Mixed here, so each child is closed and a new composite is built.
	/// </summary>
	public DrawOptions Close()
	{
		if (Closure == ClosureKind.Closed)
		{
			return this;
		}
		DrawOptions[] closed = new DrawOptions[paths.Length];
		for (int i = 0; i < paths.Length; i++)
		{
			closed[i] = paths[i].Close();
		}
		return new CompositePath(closed);
	}

	/// <summary>
	/// Wraps the distance by the total length, then subtracts item lengths until one is long
	/// enough. Example: item lengths 3 and 5, distance 10 gives 10 % 8 = 2, which falls in the
	/// first item at 2. Distance 6 skips the first item (6 - 3 = 3) and lands at 3 in the second.
	/// </summary>
	GlyphPosition2 IScalableFontSource.Scale(float distance)
	{
		distance %= totalLength;
		foreach (IPageItem item in items)
		{
			if (item.GetLength() >= distance)
			{
				return item.GetPositionAt(distance);
			}
			distance -= item.GetLength();
		}
		// Reached when no item covers the distance, for example when the total length is zero and
		// the modulo gives NaN. The helper throws, so the default return never runs.
		CreatePositionNotFoundError();
		return default(GlyphPosition2);
	}

	IReadOnlyList<IPageItem> IItemListProvider.GetItems()
	{
		return items;
	}

	private static void CreatePositionNotFoundError()
	{
		throw new InvalidOperationException(ResourceStrings.ResolveString(1898439330));
	}
}

/// <summary>
/// Base for fixed-layout binary records that read and write themselves with BinaryReader and
/// BinaryWriter.
/// </summary>
internal abstract class StructureBase : IBinaryEntry
{
	public abstract void Read(BinaryReader reader);

	public abstract void Write(BinaryWriter writer);

	protected StructureBase()
	{
	}

	/// <summary>
	/// Takes the size from the LayoutAttribute on the runtime type. Variable-size layouts throw
	/// NotSupportedException, and types without the attribute throw InvalidFormatException;
	/// subclasses with a variable size must override this.
	/// </summary>
	public virtual int GetSize()
	{
		LayoutAttribute layout = Attribute.GetCustomAttributes(GetType()).FirstOrDefault(attribute => attribute is LayoutAttribute) as LayoutAttribute;
		if (layout != null)
		{
			if (layout.SizeIsVariable)
			{
				throw new NotSupportedException();
			}
			return layout.Size;
		}
		throw new InvalidFormatException(ResourceStrings.ResolveString(1898318921) + GetType().ToString() + ResourceStrings.ResolveString(1898318951));
	}

	/// <summary>
	/// Builds a text dump through the virtual overload, so subclasses add their fields after the
	/// type-name line the base writes.
	/// </summary>
	public string Describe()
	{
		StringBuilder builder = new StringBuilder();
		Describe(builder);
		return builder.ToString();
	}

	public virtual void Describe(StringBuilder builder)
	{
		builder.AppendFormat(ResourceStrings.ResolveString(1898319037), GetType().Name).AppendLine();
	}
}

/// <summary>
/// Table of a coverage array and a list of ushort pairs, read from a binary font-style source.
/// </summary>
internal sealed class ClassSet
{
	private readonly ushort[] coverage;
	private readonly UShortPair[] subtables;

	private ClassSet(ushort[] coverage, UShortPair[] subtables)
	{
		this.coverage = coverage;
		this.subtables = subtables;
	}

	public ushort[] GetCoverage()
	{
		return coverage;
	}

	public UShortPair[] GetSubtables()
	{
		return subtables;
	}

	/// <summary>
	/// Seeks to the absolute offset and reads two counts, then the arrays. The first array holds
	/// one fewer value than the first count.
	/// </summary>
	public static ClassSet Read(ByteReader reader, long offset)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort coverageCount = reader.ReadUInt16();
		ushort subtableCount = reader.ReadUInt16();
		ushort[] coverage = reader.ReadUInt16Array(coverageCount - 1);
		UShortPair[] subtables = UShortPair.ReadArray(reader, subtableCount);
		return new ClassSet(coverage, subtables);
	}
}

internal static class RecordFactory
{
	/// <summary>
	/// Reads a type and a 32-bit offset relative to the given base offset. Type 9 gives an
	/// EmptySubtable without calling the factory; every other type is passed to the factory with
	/// the absolute offset.
	/// </summary>
	public static LookupSubtable Create(ByteReader reader, long offset, ParseContext2 context, Func<ushort, ParseContext2, ByteReader, long, LookupSubtable> factory)
	{
		ushort type = reader.ReadUInt16();
		uint relativeOffset = reader.ReadUInt32();
		if (type == 9)
		{
			return new EmptySubtable();
		}
		return factory(type, context, reader, offset + relativeOffset);
	}
}

/// <summary>
/// Ties a set of shadings to one document. Creating it registers it on the document, and disposing
/// it undoes both links.
/// </summary>
internal sealed class ShadingOwner : IDisposable
{
	private PdfDocument document;
	private readonly List<PdfShading> shadings = new List<PdfShading>();

	public ShadingOwner(PdfDocument document)
	{
		this.document = document;
		this.document.ShadingOwner = this;
	}

	public void Add(PdfShading shading)
	{
		shadings.Add(shading);
		shading.Owner = this;
	}

	/// <summary>
	/// The null check on the document makes a second Dispose a no-op.
	/// </summary>
	public void Dispose()
	{
		if (document == null)
		{
			return;
		}
		document.ShadingOwner = null;
		document = null;
		foreach (PdfShading shading in shadings)
		{
			// Clears each shading's cache and owner link so the shadings no longer point back to
			// this owner.
			shading.Cache = null;
			shading.Owner = null;
		}
		shadings.Clear();
	}
}

/// <summary>
/// Array tag value typed as single-precision float. Clone goes through the private copy constructor
/// so the copy keeps the tag and values.
/// </summary>
internal sealed class SingleFloatType : ArrayValue<float>
{
	public SingleFloatType(TagKind tag) : base(tag)
	{
	}

	private SingleFloatType(SingleFloatType source) : base(source)
	{
	}

	public override TiffFieldType2 DataType => TiffFieldType2.SingleFloat;

	public override Cloneable Clone()
	{
		return new SingleFloatType(this);
	}
}

/// <summary>
/// Writes the TIFF header and image file directories, and settles the bits per sample, photometric
/// interpretation, compression and predictor to use from the encoder options.
/// </summary>
internal sealed class TiffDirectory : IImageEncoder
{
	/// <summary>
	/// The TIFF byte-order mark matching the host: "II" for little-endian, "MM" for big-endian.
	/// Writing it as a native ushort gives the same two bytes either way.
	/// </summary>
	private static readonly ushort ByteOrderMark = BitConverter.IsLittleEndian ? (ushort)0x4949 : (ushort)0x4D4D;

	private readonly MemoryPoolBase memoryPool;
	private ImageCache imageCache;
	private readonly AffineMatrix provider;
	private readonly DeflateLevel compressionLevel;
	private PhotometricInterpretation? photometric;
	private CompressionType2? compression;
	private DecodeBuffer? predictor;
	private BitDepth? bitsPerSample;
	/// <summary>
	/// Scratch space for entry values of up to four bytes, which TIFF stores inside the entry
	/// itself.
	/// </summary>
	private readonly byte[] inlineBuffer = new byte[4];
	private readonly List<(long, uint)> entryOffsets = new List<(long, uint)>();

	public TiffDirectory(TiffEncoderOptions options, MemoryPoolBase memoryPool)
	{
		this.memoryPool = memoryPool;
		SetPhotometric(options.Photometric);
		provider = options.Provider ?? Providers.GetPrimaryProvider();
		SetBitsPerSample(options.BitsPerSample);
		SetPredictor(options.Predictor);
		SetCompression(options.Compression);
		// Deflate level defaults to Level6 when the options give none.
		compressionLevel = options.CompressionLevel.GetValueOrDefault(DeflateLevel.Level6);
	}

	internal PhotometricInterpretation? GetPhotometric()
	{
		return photometric;
	}

	private void SetPhotometric(PhotometricInterpretation? value)
	{
		photometric = value;
	}

	internal CompressionType2? GetCompression()
	{
		return compression;
	}

	internal void SetCompression(CompressionType2? value)
	{
		compression = value;
	}

	internal DecodeBuffer? GetPredictor()
	{
		return predictor;
	}

	internal void SetPredictor(DecodeBuffer? value)
	{
		predictor = value;
	}

	internal BitDepth? GetBitsPerSample()
	{
		return bitsPerSample;
	}

	private void SetBitsPerSample(BitDepth? value)
	{
		bitsPerSample = value;
	}

	/// <summary>
	/// Writes the byte-order mark and the TIFF magic number 42. It returns the position of a
	/// reserved 4-byte slot so the caller can fill in the first directory offset later.
	/// </summary>
	public long WriteHeader(TiffStreamWriter writer)
	{
		writer.Write(ByteOrderMark);
		writer.Write((ushort)42);
		return writer.ReserveOffset();
	}

	/// <summary>
	/// JPEG uses a single strip. Other modes aim at about 16384 bytes per strip for Deflate or LZW
	/// and 8192 otherwise, clamped to 1..height rows. Example: 3000 bytes per row with Deflate
	/// gives 16384 / 3000 = 5 rows. At 20000 bytes per row the quotient is 0, so 1 row is used.
	/// </summary>
	private int GetRowsPerStrip(int height, int bytesPerRow, CompressionType2? compression)
	{
		if (compression == CompressionType2.Jpeg)
		{
			return height;
		}
		int rows = (compression == CompressionType2.Deflate || compression == CompressionType2.Lzw ? 16384 : 8192) / bytesPerRow;
		if (rows > 0)
		{
			if (rows < height)
			{
				return rows;
			}
			return height;
		}
		return 1;
	}

	internal long WriteEntries(TiffStreamWriter writer, List<Cloneable> entries)
	{
		// A TIFF directory needs at least one entry, so an empty list throws.
		if (entries.Count == 0)
		{
			DecoderErrors.ThrowInvalidData(ResourceStrings.ResolveString(1898401194));
		}
		// Out-of-line values start right after the directory: 2 bytes for the count, 12 per entry
		// and 4 for the next-directory offset. Example: at position 8 with 3 entries, data starts
		// at 8 + 6 + 36 = 50.
		uint dataOffset = (uint)writer.GetPosition() + (uint)(6 + entries.Count * 12);
		List<byte[]> externalValues = new List<byte[]>();
		// Entries must appear in ascending tag order, so the caller's list is sorted in place.
		entries.Sort((x, y) => (ushort)x.GetTag() - (ushort)y.GetTag());
		writer.Write((ushort)entries.Count);
		foreach (Cloneable entry in entries)
		{
			writer.Write((ushort)entry.GetTag());
			writer.Write((ushort)entry.DataType);
			writer.Write(ExifWriter.GetValueCount(entry));
			uint size = ExifWriter.GetEntrySize(entry);
			// Values of up to four bytes go straight into the entry's value field.
			if (size <= 4u)
			{
				int written = ExifWriter.WriteEntryValue(entry, inlineBuffer, 0);
				writer.WriteBytes(inlineBuffer.AsSpan(0, written));
			}
			else
			{
				byte[] value = new byte[(int)size];
				ExifWriter.WriteEntryValue(entry, value, 0);
				externalValues.Add(value);
				writer.Write(dataOffset);
				// Each stored value advances the offset by its length rounded up to even, matching
				// the pad byte written later. A 5-byte value at 50 puts the next one at 56.
				dataOffset += (uint)(value.Length + value.Length % 2);
			}
		}
		// Reserved after the entries and returned, so the caller can patch in the next directory
		// offset or leave it zero.
		long nextDirectoryOffset = writer.ReserveOffset();
		foreach (byte[] value in externalValues)
		{
			writer.Write(value);
			if (value.Length % 2 == 1)
			{
				writer.Write((byte)0);
			}
		}
		return nextDirectoryOffset;
	}

	/// <summary>
	/// Settles the four format fields from a requested bit depth, the source bits per pixel and a
	/// photometric interpretation. Every branch ends in ApplyFormat, which overwrites all four
	/// fields.
	/// </summary>
	internal void ConfigureFormat(BitDepth? bitDepth, int bitsPerPixel, PhotometricInterpretation? photometric, CompressionType2 compression, DecodeBuffer predictor)
	{
		if (bitDepth.HasValue)
		{
			switch (bitDepth.GetValueOrDefault())
			{
				case BitDepth.Bit1:
					// One-bit CCITT output uses WhiteIsZero; other 1-bit output uses BlackIsZero.
					// Neither uses a predictor.
					if (compression == CompressionType2.Ccitt1D || compression == CompressionType2.CcittGroup3Fax || compression == CompressionType2.CcittGroup4Fax)
					{
						ApplyFormat(bitDepth, PhotometricInterpretation.WhiteIsZero, compression, DecodeBuffer.None);
						return;
					}
					ApplyFormat(bitDepth, PhotometricInterpretation.BlackIsZero, compression, DecodeBuffer.None);
					return;
				case BitDepth.Bit4:
					ApplyFormat(bitDepth, PhotometricInterpretation.PaletteColor, compression, DecodeBuffer.None);
					return;
				case BitDepth.Bit8:
					ApplyFormat(bitDepth, photometric.GetValueOrDefault(PhotometricInterpretation.BlackIsZero), compression, predictor);
					return;
				// These depths are all written as 24-bit RGB without a predictor.
				case BitDepth.Bit6:
				case BitDepth.Bit10:
				case BitDepth.Bit12:
				case BitDepth.Bit14:
				case BitDepth.Bit16:
				case BitDepth.Bit30:
				case BitDepth.Bit36:
				case BitDepth.Bit42:
				case BitDepth.Bit48:
					ApplyFormat(BitDepth.Bit24, PhotometricInterpretation.Rgb, compression, DecodeBuffer.None);
					return;
			}
			// Any other depth keeps its value and is written as RGB with the given predictor.
			ApplyFormat(bitDepth, PhotometricInterpretation.Rgb, compression, predictor);
			return;
		}
		if (!photometric.HasValue)
		{
			// With neither depth nor photometric given, 8-bit sources become 8-bit BlackIsZero and
			// everything else becomes 24-bit RGB.
			if (bitsPerPixel == 8)
			{
				ApplyFormat(BitDepth.Bit8, PhotometricInterpretation.BlackIsZero, compression, predictor);
				return;
			}
			ApplyFormat(BitDepth.Bit24, PhotometricInterpretation.Rgb, compression, predictor);
			return;
		}
		switch (photometric.GetValueOrDefault())
		{
			case PhotometricInterpretation.WhiteIsZero:
			case PhotometricInterpretation.BlackIsZero:
			{
				// This checks the compression already stored in the field, from the options or an
				// earlier call, not the compression argument.
				CompressionType2? current = GetCompression();
				if (current == CompressionType2.Ccitt1D || current == CompressionType2.CcittGroup3Fax || current == CompressionType2.CcittGroup4Fax)
				{
					ApplyFormat(BitDepth.Bit1, photometric, compression, DecodeBuffer.None);
					return;
				}
				ApplyFormat(BitDepth.Bit8, photometric, compression, predictor);
				return;
			}
			case PhotometricInterpretation.PaletteColor:
				ApplyFormat(BitDepth.Bit8, photometric, compression, predictor);
				return;
			case PhotometricInterpretation.Rgb:
				ApplyFormat(BitDepth.Bit24, photometric, compression, predictor);
				return;
		}
		ApplyFormat(BitDepth.Bit24, PhotometricInterpretation.Rgb, compression, predictor);
	}

	private void ApplyFormat(BitDepth? bitDepth, PhotometricInterpretation? photometric, CompressionType2 compression, DecodeBuffer predictor)
	{
		SetBitsPerSample(bitDepth);
		SetPhotometric(photometric);
		SetCompression(compression);
		SetPredictor(predictor);
	}
}

/// <summary>
/// Holds a source frame and a row and column position; it has no logic of its own.
/// </summary>
internal sealed class CellReference : IOptions
{
	private BitmapFrame2 source;
	private int row;
	private int column;

	public CellReference()
	{
	}

	public BitmapFrame2 GetSource()
	{
		return source;
	}

	public void SetSource(BitmapFrame2 value)
	{
		source = value;
	}

	public int GetRow()
	{
		return row;
	}

	public void SetRow(int value)
	{
		row = value;
	}

	public int GetColumn()
	{
		return column;
	}

	public void SetColumn(int value)
	{
		column = value;
	}
}

/// <summary>
/// Collection of page sections bound to one resource. Adding a section makes this collection its
/// owner, and removing it clears the owner.
/// </summary>
internal sealed class ResourceBinding : OwnedCollection<PageSection>
{
	private readonly RenderState2 resource;

	internal ResourceBinding(RenderState2 resource)
	{
		this.resource = resource;
	}

	public RenderState2 GetResource()
	{
		return resource;
	}

	/// <summary>
	/// Returns the bound resource as the base collection's typed component.
	/// </summary>
	private protected override Component CreateTypedEnumerator()
	{
		return GetResource();
	}

	private protected override void InsertCore(PageSection item)
	{
		item.SetOwner(this);
	}

	private protected override void RemoveAtCore(PageSection item)
	{
		item.SetOwner(null);
	}
}

/// <summary>
/// Writes a line-to path segment from two numeric operands.
/// </summary>
internal sealed class MoveToOperator : IDocumentSource2
{
	public MoveToOperator()
	{
	}

	public PdfOperator GetMetadata()
	{
		return PdfOperator.LineTo;
	}

	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.PathConstruction;
	}

	public int GetObjectCount()
	{
		return 140;
	}

	/// <summary>
	/// Casts both operands to PdfNumber, so GetObject should have validated two numbers first or
	/// the casts can throw.
	/// </summary>
	public void Apply(PdfOperandList operands, IPdfContentWriter writer)
	{
		writer.LineTo(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value);
	}

	/// <summary>
	/// Checks that the operand list holds two operands of number type, using the shared dispatcher.
	/// </summary>
	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 2);
	}
}

/// <summary>
/// Signer set of kind 0, built only through Create2.
/// </summary>
internal sealed class ReferenceObject : SignerSetBase
{
	private ReferenceObject(GlyphIndexTable table) : base(table)
	{
	}

	public override int GetKind()
	{
		return 0;
	}

	public static SignerSetBase Create2(GlyphIndexTable table)
	{
		return new ReferenceObject(table);
	}

	/// <summary>
	/// Two header lines, then the certificate at FirstIndex. This throws if FirstIndex is outside
	/// the certificate list.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(ResourceStrings.ResolveString(1898397651) + NewLineText);
		builder.Append(ResourceStrings.ResolveString(1898397665) + NewLineText).Append(Certificates[FirstIndex]).Append(NewLineText);
		return builder.ToString();
	}
}

/// <summary>
/// Four-byte record: a kind byte and three data bytes. The Layout size of 4 matches what Read and
/// Write move, so the base GetSize returns 4.
/// </summary>
[Layout(Size = 4)]
internal sealed class HeaderRecord : StructureBase
{
	private RecordKind kind;
	private byte firstByte;
	private byte secondByte;
	private byte thirdByte;

	public HeaderRecord()
	{
	}

	public RecordKind GetKind()
	{
		return kind;
	}

	public void SetKind(RecordKind value)
	{
		kind = value;
	}

	public byte GetFirstByte()
	{
		return firstByte;
	}

	public void SetFirstByte(byte value)
	{
		firstByte = value;
	}

	public byte GetSecondByte()
	{
		return secondByte;
	}

	public void SetSecondByte(byte value)
	{
		secondByte = value;
	}

	public byte GetThirdByte()
	{
		return thirdByte;
	}

	public void SetThirdByte(byte value)
	{
		thirdByte = value;
	}

	/// <summary>
	/// Read and Write use the same byte order (kind, then first, second and third), so a written
	/// record reads back unchanged.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetKind((RecordKind)reader.ReadByte());
		SetFirstByte(reader.ReadByte());
		SetSecondByte(reader.ReadByte());
		SetThirdByte(reader.ReadByte());
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write((byte)GetKind());
		writer.Write(GetFirstByte());
		writer.Write(GetSecondByte());
		writer.Write(GetThirdByte());
	}

	public override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898319470) + GetKind().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898318288) + GetFirstByte().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898318241) + GetSecondByte().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898318252) + GetThirdByte().ToString());
	}
}

/// <summary>
/// Plain settings holder. The format version starts at 1, names start as an empty list, and glyphs
/// stay null until set.
/// </summary>
internal sealed class FontSettings
{
	private FontEncodingKind encoding;
	private Brush4[] glyphs;
	private byte flags;
	private ushort formatVersion = 1;
	private IList<string> names = new List<string>();

	public FontSettings()
	{
	}

	public ushort GetFormatVersion()
	{
		return formatVersion;
	}

	public void SetFormatVersion(ushort value)
	{
		formatVersion = value;
	}

	public FontEncodingKind GetEncoding()
	{
		return encoding;
	}

	public void SetEncoding(FontEncodingKind value)
	{
		encoding = value;
	}

	public Brush4[] Glyphs
	{
		get
		{
			return glyphs;
		}
		set
		{
			glyphs = value;
		}
	}

	public byte GetFlags()
	{
		return flags;
	}

	public void SetFlags(byte value)
	{
		flags = value;
	}

	public IList<string> GetNames()
	{
		return names;
	}

	/// <summary>
	/// Stores the given list reference as is, without copying it.
	/// </summary>
	public void SetNames(IList<string> value)
	{
		names = value;
	}
}
