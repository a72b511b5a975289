/*
 * Holds several independent internal helpers for reading and writing document, font and image
 * data. They cover a span copy done one 32-bit word at a time, and a writer that serialises PDF
 * numbers, names and arrays into a memory stream and moves the bytes into a target when disposed.
 * They also include a sequence of one repeated number, a grid of cells holding paired slices,
 * frame-level image state with owned component objects, and a font header parser. The rest are an
 * IConvertible wrapper around DateTimeOffset, a scale record, a WMF region record and a PDF text
 * annotation. None of these types references another, so each is reached only through its own base
 * type or interface.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Stateless copier that reinterprets byte spans as 32-bit words; being a readonly struct, it
/// carries no state between calls.
/// </summary>
internal readonly struct WordCopier : eua, cob
{
	/// <summary>
	/// Returns the value gjl.gjr.bfgo builds from the lane order 3, 2, 1, 0, computing it on every
	/// call rather than storing it.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public byte ShuffleMask()
	{
		return gjl.gjr.bfgo(3, 2, 1, 0);
	}

	/// <summary>
	/// Copies source into destination one 4-byte word at a time, reading each word's address as an
	/// epl value. Only whole words are copied, so a 10-byte source gives 2 words and its last 2
	/// bytes are skipped. An empty source copies nothing. Nothing here checks destination's length,
	/// so the caller must size it for wordCount epl values.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public void CopyAsWords(System.ReadOnlySpan<byte> source, System.Span<byte> destination)
	{
		// These refs to the first elements are taken without bounds checks; everything below
		// advances them by plain pointer arithmetic over the spans' memory.
		ref uint sourceRef = ref System.Runtime.CompilerServices.Unsafe.As<byte, uint>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference<byte>(source));
		ref epl destinationRef = ref System.Runtime.CompilerServices.Unsafe.As<byte, epl>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference<byte>(destination));
		int wordCount = source.Length / 4;
		// The words are split into an unrolled part and a tail: unrolledCount is wordCount less
		// whatever izg.byci returns for it, and the tail loop covers the rest up to sourceEnd.
		int remainder = izg.byci(wordCount);
		int unrolledCount = wordCount - remainder;
		ref uint unrolledEnd = ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, unrolledCount);
		ref uint sourceEnd = ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, wordCount);
		// Each pass copies four words, then both refs step four elements of their own type, so the
		// source moves 16 bytes and the destination moves four epl values.
		while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan<uint>(in sourceRef, in unrolledEnd))
		{
			System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 0) = System.Runtime.CompilerServices.Unsafe.As<uint, epl>(ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 0));
			System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 1) = System.Runtime.CompilerServices.Unsafe.As<uint, epl>(ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 1));
			System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 2) = System.Runtime.CompilerServices.Unsafe.As<uint, epl>(ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 2));
			System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 3) = System.Runtime.CompilerServices.Unsafe.As<uint, epl>(ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 3));
			sourceRef = ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 4);
			destinationRef = ref System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 4);
		}
		// Finishes the words left by the unrolled loop one at a time, stopping at sourceEnd.
		while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan<uint>(in sourceRef, in sourceEnd))
		{
			System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 0) = System.Runtime.CompilerServices.Unsafe.As<uint, epl>(ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 0));
			sourceRef = ref System.Runtime.CompilerServices.Unsafe.Add<uint>(ref sourceRef, 1);
			destinationRef = ref System.Runtime.CompilerServices.Unsafe.Add<epl>(ref destinationRef, 1);
		}
	}
}
/// <summary>
/// Serialises PDF operand objects into the memory stream given to the constructor, then moves the
/// collected bytes into target on disposal; the stream is wrapped with leaveOpen false, so the base
/// writer owns it.
/// </summary>
internal sealed class StreamObjectWriter : DrawableElement
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly gtm options;

	/// <summary>
	/// True when the last item written needs a separator before the next one; names set it and
	/// numbers clear it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool needsSeparator;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private fdw target;

	public StreamObjectWriter(fdw target, System.IO.MemoryStream stream, gtm options)
		: base(new fp(stream, leaveOpen: false), options)
	{
		this.target = target;
		this.options = options;
	}

	public void Write(Operand operand)
	{
		WriteObject(operand.azxc);
	}

	/// <summary>
	/// Emits any pending separator first, then writes the object by type; types other than Number,
	/// Name and Array write nothing beyond that separator. For example, two names in a row get a
	/// separator between them when enabled, but a number followed by a name does not, because the
	/// number clears the flag.
	/// </summary>
	private void WriteObject(PdfObject obj)
	{
		WriteSeparatorIfNeeded();
		switch (obj.__nb76f9a8881007c53d11f30d8())
		{
		case PdfObjectType.Number:
			uzz((can)obj);
			needsSeparator = false;
			break;
		case PdfObjectType.Name:
			WriteName((PdfName)obj);
			needsSeparator = true;
			break;
		case PdfObjectType.Array:
			WriteArray((PdfArray)obj);
			break;
		}
	}

	/// <summary>
	/// A separator is written only when options.bhxb() allows it and the previous item asked for
	/// one.
	/// </summary>
	private void WriteSeparatorIfNeeded()
	{
		if (options.bhxb() && needsSeparator)
		{
			uzt();
		}
	}

	/// <summary>
	/// Writes the lead-in via uzr, then each byte of the name's key from index akwf up to, but not
	/// including, akwg.
	/// </summary>
	private void WriteName(PdfName name)
	{
		uzr();
		LookupKey bytes = name.__n3ff96594debb8f912a973d48();
		for (int index = bytes.akwf; index < bytes.akwg; index++)
		{
			uzk(bytes.akwh[index]);
		}
	}

	/// <summary>
	/// Brackets the elements with byte 123 before and byte 125 after. The flag is set before the
	/// loop so the first element can be preceded by a separator, and set again afterwards so one
	/// can precede the closing byte; it stays set once the array is done.
	/// </summary>
	private void WriteArray(PdfArray array)
	{
		WritePrologue(array);
		uzk(123);
		needsSeparator = true;
		for (int index = 0; index < array.Count; index++)
		{
			WriteObject(array[index]);
		}
		needsSeparator = true;
		WriteSeparatorIfNeeded();
		uzk(125);
	}

	/// <summary>
	/// While uzd() is false, the buffered bytes are compressed into target before the stream is
	/// disposed, since the copy must read the stream while it is still open. The base disposal runs
	/// last in either case.
	/// </summary>
	protected override void Dispose2(bool disposing)
	{
		if (!uzd())
		{
			CompressStream(uzc(), target, options.bhxd());
			uzc().Dispose();
		}
		base.Dispose2(disposing);
	}

	protected override void WriteIndirect(LayoutArgs args)
	{
		throw new System.NotSupportedException();
	}

	protected override void __n815f80df186f0949847cadc9(fdw stream)
	{
		throw new System.NotSupportedException();
	}

	/// <summary>
	/// Writes no prologue, so WriteArray emits only the brackets and the elements.
	/// </summary>
	protected override void WritePrologue(Serialization2 obj)
	{
	}

	/// <summary>
	/// Copies source into target's stream, adding FlateDecode when source is longer than threshold
	/// and target.awar() is still empty. With threshold 100, a 250-byte source adds the filter, an
	/// 80-byte one does not, and a target that already lists a filter is left as is.
	/// </summary>
	internal static void CompressStream(Stream source, fdw target, int threshold)
	{
		if (source.Length > threshold && target.awar().Count == 0)
		{
			target.awar().nuz(gbp.FlateDecode);
		}
		// Rewinds because writing left the position at the end; without this, CopyTo would copy
		// nothing.
		source.Position = 0L;
		// The output is opened for writing in decoded form, and disposing it at the end of the
		// using block completes the write before awan(null) runs.
		using (Stream output = target.awat(epo.Write, DataEncoding.Decoded, fut.Default))
		{
			source.CopyTo(output);
		}
		target.awan(null);
	}
}
/// <summary>
/// Sequence of count identical numbers; reading any element returns the same stored value.
/// </summary>
internal sealed class Repetition : sk
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int count;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double value;

	/// <summary>
	/// Shared instances: Empty has no elements, the Zero instances hold one, three or four zeros,
	/// and SingleOne holds a single 1.0.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Repetition Empty = new Repetition();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Repetition SingleZero = new Repetition(1);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Repetition TripleZero = new Repetition(3);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Repetition QuadZero = new Repetition(4);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Repetition SingleOne = new Repetition(1, 1.0);

	private Repetition()
	{
	}

	private Repetition(int count)
		: this(count, 0.0)
	{
	}

	internal Repetition(int count, double value)
	{
		this.count = count;
		this.value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Count()
	{
		return count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsScalar()
	{
		return true;
	}

	/// <summary>
	/// The index is not range-checked here; any index yields the stored value.
	/// </summary>
	protected override double GetValue(int index)
	{
		return value;
	}

	/// <summary>
	/// When other is also a Repetition, its stored value alone decides the result. Any other
	/// sequence is compared element by element over the first count positions using gzd.bjkj.
	/// Because Empty has a count of 0, it matches every sequence that is not a Repetition.
	/// </summary>
	protected internal override bool ContentEquals(sk other)
	{
		if (other is Repetition repetition)
		{
			return value == repetition.value;
		}
		for (int i = 0; i < count; i++)
		{
			if (!gzd.bjkj.Equals(value, other[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds the value's hash once per element, so a count of 3 adds it three times and Empty leaves
	/// the hash unchanged.
	/// </summary>
	public override void AddToHash(ref HashCode hash)
	{
		for (int i = 0; i < count; i++)
		{
			hash.Add(value.GetHashCode());
		}
	}
}
/// <summary>
/// Grid of rows by columns cells, each read as czj[][] whose slice 0 and slice 1 are indexed in
/// parallel.
/// </summary>
internal sealed class CellGrid : clo
{
	public CellGrid(int rows, int columns, byte depth)
		: base(rows, columns, depth)
	{
	}

	/// <summary>
	/// Returns the converted first entry of slice 0; this throws if that slice is empty or its
	/// first entry is null.
	/// </summary>
	public int GetFirstValue(int row, int column)
	{
		return ((czj[][])__nb75e49613c1b9400f755b4af(row, column))[0][0].__n5d064557bafb35fefe192da1();
	}

	public czj[] GetFirstSlice(int row, int column)
	{
		return ((czj[][])__nb75e49613c1b9400f755b4af(row, column))[0];
	}

	public czj[] GetSecondSlice(int row, int column)
	{
		return ((czj[][])__nb75e49613c1b9400f755b4af(row, column))[1];
	}

	/// <summary>
	/// Builds a text dump: a header with the row and column counts, then for each cell its
	/// coordinates and the entries of both slices, with null entries printed as empty text.
	/// </summary>
	public override string ToString()
	{
		string text = string.Empty;
		text = text + StringLookup.ogo(-1325958574) + aeko.ToString() + StringLookup.ogo(-1325958588) + aekp.ToString() + StringLookup.ogo(-1325958538);
		for (int i = 0; i < aeko; i++)
		{
			for (int j = 0; j < aekp; j++)
			{
				czj[][] array = (czj[][])__nb75e49613c1b9400f755b4af(i, j);
				text = text + StringLookup.ogo(-1325958529) + i.ToString() + StringLookup.ogo(-1325958555) + j.ToString() + StringLookup.ogo(-1325937668);
				text += StringLookup.ogo(-1325958549);
				for (int k = 0; k < array[0].Length; k++)
				{
					text = text + StringLookup.ogo(-1325994364) + array[0][k]?.ToString();
				}
				text += StringLookup.ogo(-1325958511);
				for (int l = 0; l < array[1].Length; l++)
				{
					text = text + StringLookup.ogo(-1325994364) + array[1][l]?.ToString();
				}
				text += StringLookup.ogo(-1325994433);
			}
		}
		return text;
	}

	/// <summary>
	/// Walks both slices from the last index to the first and stops at the first position where
	/// either entry fails the check. A cell whose slice 0 is empty counts as empty, and slice 1
	/// must be at least as long as slice 0.
	/// </summary>
	public bool IsEmptyAt(int row, int column)
	{
		czj[] array = GetFirstSlice(row, column);
		czj[] array2 = GetSecondSlice(row, column);
		for (int index = array.Length - 1; index >= 0; index--)
		{
			if (!array[index].__n641253aa4bbda3bd44f6590e() || !array2[index].__n641253aa4bbda3bd44f6590e())
			{
				return false;
			}
		}
		return true;
	}
}
/// <summary>
/// Frame-level state: precision, size, component count, two byte buffers and the component objects,
/// plus a scaled size filled in by Scale; it owns the components and disposes them.
/// </summary>
internal sealed class FrameComponent : IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isExtended;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isProgressive;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isBuffered;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte precision;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private float maxValue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int height;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int width;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte componentCount;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] primaryBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] secondaryBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private gsp[] components;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int scaledWidth;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int scaledHeight;

	/// <summary>
	/// Only the marker code sets the two mode flags: 193 marks the frame extended, 194 marks it
	/// progressive, and any other code leaves both false. maxValue is 2^precision - 1, so precision
	/// 8 gives 255 and precision 12 gives 4095. isBuffered stays false until SetBuffered is called.
	/// </summary>
	public FrameComponent(fxv marker, byte precision, int width, int height, byte componentCount)
	{
		SetExtended(marker.bbqw() == 193);
		SetProgressive(marker.bbqw() == 194);
		SetPrecision(precision);
		SetMaxValue(MathF.Pow(2f, precision) - 1f);
		SetWidth(width);
		SetHeight(height);
		SetComponentCount(componentCount);
	}

	public bool IsExtended()
	{
		return isExtended;
	}

	private void SetExtended(bool value)
	{
		isExtended = value;
	}

	public bool IsProgressive()
	{
		return isProgressive;
	}

	private void SetProgressive(bool value)
	{
		isProgressive = value;
	}

	public bool IsBuffered()
	{
		return isBuffered;
	}

	public void SetBuffered(bool value)
	{
		isBuffered = value;
	}

	public byte GetPrecision()
	{
		return precision;
	}

	private void SetPrecision(byte value)
	{
		precision = value;
	}

	public float GetMaxValue()
	{
		return maxValue;
	}

	private void SetMaxValue(float value)
	{
		maxValue = value;
	}

	public int GetHeight()
	{
		return height;
	}

	private void SetHeight(int value)
	{
		height = value;
	}

	public int GetWidth()
	{
		return width;
	}

	private void SetWidth(int value)
	{
		width = value;
	}

	public ColorInfo GetSize()
	{
		return new ColorInfo(GetWidth(), GetHeight());
	}

	public byte GetComponentCount()
	{
		return componentCount;
	}

	private void SetComponentCount(byte value)
	{
		componentCount = value;
	}

	public byte[] GetPrimaryBuffer()
	{
		return primaryBuffer;
	}

	public void SetPrimaryBuffer(byte[] value)
	{
		primaryBuffer = value;
	}

	public byte[] GetSecondaryBuffer()
	{
		return secondaryBuffer;
	}

	public void SetSecondaryBuffer(byte[] value)
	{
		secondaryBuffer = value;
	}

	public gsp[] GetComponents()
	{
		return components;
	}

	public void SetComponents(gsp[] value)
	{
		components = value;
	}

	public int GetScaledWidth()
	{
		return scaledWidth;
	}

	public void SetScaledWidth(int value)
	{
		scaledWidth = value;
	}

	public int GetScaledHeight()
	{
		return scaledHeight;
	}

	public void SetScaledHeight(int value)
	{
		scaledHeight = value;
	}

	public ColorInfo GetScaledSize()
	{
		return new ColorInfo(GetScaledWidth(), GetScaledHeight());
	}

	/// <summary>
	/// Component count times precision, so 3 components at precision 8 give 24.
	/// </summary>
	public int GetSampleCount()
	{
		return GetComponentCount() * GetPrecision();
	}

	/// <summary>
	/// Disposes each non-null component and drops the array, so a second call does nothing; the
	/// byte buffers are left untouched.
	/// </summary>
	public void Dispose()
	{
		if (GetComponents() != null)
		{
			for (int i = 0; i < GetComponents().Length; i++)
			{
				GetComponents()[i]?.Dispose();
			}
			SetComponents(null);
		}
	}

	/// <summary>
	/// Derives the scaled size from the raw size and each factor times 8 via izg.bydd, then passes
	/// the factors to every component. components must hold at least GetComponentCount() non-null
	/// entries, so call this after SetComponents and before Dispose.
	/// </summary>
	public void Scale(int horizontalFactor, int verticalFactor)
	{
		SetScaledWidth((int)izg.bydd((uint)GetWidth(), (uint)(horizontalFactor * 8)));
		SetScaledHeight((int)izg.bydd((uint)GetHeight(), (uint)(verticalFactor * 8)));
		for (int index = 0; index < GetComponentCount(); index++)
		{
			GetComponents()[index].bhqd(horizontalFactor, verticalFactor);
		}
	}

	/// <summary>
	/// Forwards the flag to each component under the same precondition as Scale; isBuffered on this
	/// object is not changed.
	/// </summary>
	public void ApplyBuffered(bool value)
	{
		for (int index = 0; index < GetComponentCount(); index++)
		{
			GetComponents()[index].bhqe(value);
		}
	}
}
/// <summary>
/// Recognises font data by its leading tag and hands the buffered header bytes to the matching font
/// builder.
/// </summary>
internal sealed class FontFileDecoder : hyv
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly string[] SupportedNames = new string[4]
	{
		StringLookup.ogo(-1326315198),
		StringLookup.ogo(-1326315191),
		StringLookup.ogo(-1326315140),
		StringLookup.ogo(-1326315165)
	};

	[System.Runtime.CompilerServices.SpecialName]
	public override IEnumerable<string> FilterNames()
	{
		return SupportedNames;
	}

	/// <summary>
	/// Reads a 12-byte header and returns null when fewer bytes arrive or the tag is none of the
	/// four handled ones. A single font then needs its table directory at 16 bytes per table, so 10
	/// tables need 160 more bytes. A ttcf collection needs four bytes per unit of
	/// ByteAlignment.bwco(fontCount), plus 12 more when the major version is 2. Any short read also
	/// yields null.
	/// </summary>
	public override aij ParseFont(dsy source)
	{
		using dd buffer = dd.koa();
		buffer.kog();
		ushort tableCount = 0;
		ushort majorVersion = 0;
		uint fontCount = 0u;
		ushort minorVersion = 0;
		bool isSingleFont;
		caq tag;
		RecordBuilder2 reader = new RecordBuilder2(buffer);
		// source is replaced by source.amip() before the stream opens, and the replaced source is
		// what the builders receive. The input stream closes at the end of this block, so the
		// builders work only from bytes already held in buffer, through reader.
		using (Stream input = (source = source.amip()).__n9e2d5eb3c81ee6175752cc7d())
		{
			buffer.koe(12);
			if (buffer.kot(input, 12) < 12)
			{
				return null;
			}
			// Returns to the start of the buffer so the tag is read from offset 0.
			buffer.koc(0);
			tag = (caq)reader.afbu();
			switch (tag)
			{
			case caq._0x00010000:
			case caq.OTTO:
			case caq.@true:
			{
				isSingleFont = true;
				tableCount = reader.afbr();
				buffer.koc(buffer.kod());
				int directoryLength = tableCount << 4;
				buffer.koe(buffer.kod() + directoryLength);
				if (buffer.kot(input, directoryLength) < directoryLength)
				{
					return null;
				}
				buffer.koc(6);
				break;
			}
			case caq.ttcf:
			{
				isSingleFont = false;
				majorVersion = reader.afbr();
				minorVersion = reader.afbr();
				fontCount = reader.afbu();
				int headerLength = (ByteAlignment.bwco(fontCount) << 2) + ((majorVersion == 2) ? 12 : 0);
				buffer.koe(buffer.kod() + headerLength);
				if (buffer.kot(input, headerLength) < headerLength)
				{
					return null;
				}
				buffer.koc(12);
				break;
			}
			default:
				return null;
			}
		}
		if (isSingleFont)
		{
			return new Node2(eqe.astb(source, (uint)tag, tableCount, reader));
		}
		return new gkc(fcr.avrs(source, (uint)tag, majorVersion, minorVersion, fontCount, reader));
	}
}
/// <summary>
/// Wraps a DateTimeOffset as a variant value of kind FileTime, exposed as a DateTime through
/// IConvertible.
/// </summary>
internal sealed class DateTimeOffsetValue : fvl, IConvertible
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DateTimeOffset value;

	public DateTimeOffsetValue(DateTimeOffset value)
	{
		this.value = value;
	}

	/// <summary>
	/// Converts to the local time zone of the machine running the code, dropping the offset; every
	/// IConvertible member except the DateTimeOffset case of ToType goes through this.
	/// </summary>
	private DateTime GetLocalDateTime()
	{
		return value.LocalDateTime;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public VariantType Kind()
	{
		return VariantType.FileTime;
	}

	/// <summary>
	/// Formats the full value, offset included, with the invariant culture; IConvertible.ToString
	/// instead formats the local DateTime with the given provider.
	/// </summary>
	public override string ToString()
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	TypeCode IConvertible.GetTypeCode()
	{
		return TypeCode.DateTime;
	}

	/// <summary>
	/// Convert rejects DateTime for Boolean, Char and every numeric type with InvalidCastException,
	/// so this member throws for any value, as do the other numeric and Char conversions below.
	/// </summary>
	bool IConvertible.ToBoolean(IFormatProvider provider)
	{
		return Convert.ToBoolean(GetLocalDateTime(), provider);
	}

	byte IConvertible.ToByte(IFormatProvider provider)
	{
		return Convert.ToByte(GetLocalDateTime(), provider);
	}

	char IConvertible.ToChar(IFormatProvider provider)
	{
		return Convert.ToChar(GetLocalDateTime(), provider);
	}

	DateTime IConvertible.ToDateTime(IFormatProvider provider)
	{
		return GetLocalDateTime();
	}

	decimal IConvertible.ToDecimal(IFormatProvider provider)
	{
		return Convert.ToDecimal(GetLocalDateTime(), provider);
	}

	double IConvertible.ToDouble(IFormatProvider provider)
	{
		return Convert.ToDouble(GetLocalDateTime(), provider);
	}

	short IConvertible.ToInt16(IFormatProvider provider)
	{
		return Convert.ToInt16(GetLocalDateTime(), provider);
	}

	int IConvertible.ToInt32(IFormatProvider provider)
	{
		return Convert.ToInt32(GetLocalDateTime(), provider);
	}

	long IConvertible.ToInt64(IFormatProvider provider)
	{
		return Convert.ToInt64(GetLocalDateTime(), provider);
	}

	sbyte IConvertible.ToSByte(IFormatProvider provider)
	{
		return Convert.ToSByte(GetLocalDateTime(), provider);
	}

	float IConvertible.ToSingle(IFormatProvider provider)
	{
		return Convert.ToSingle(GetLocalDateTime(), provider);
	}

	string IConvertible.ToString(IFormatProvider provider)
	{
		return Convert.ToString(GetLocalDateTime(), provider);
	}

	/// <summary>
	/// A request for DateTimeOffset returns the original value with its offset kept; every other
	/// target type goes through the local DateTime.
	/// </summary>
	object IConvertible.ToType(Type conversionType, IFormatProvider provider)
	{
		if (conversionType == typeof(DateTimeOffset))
		{
			return value;
		}
		return Convert.ChangeType(GetLocalDateTime(), conversionType, provider);
	}

	ushort IConvertible.ToUInt16(IFormatProvider provider)
	{
		return Convert.ToUInt16(GetLocalDateTime(), provider);
	}

	uint IConvertible.ToUInt32(IFormatProvider provider)
	{
		return Convert.ToUInt32(GetLocalDateTime(), provider);
	}

	ulong IConvertible.ToUInt64(IFormatProvider provider)
	{
		return Convert.ToUInt64(GetLocalDateTime(), provider);
	}
}
/// <summary>
/// Record that adds a 2D scale factor to the header fields; equality, hashing, cloning and
/// deconstruction all include the scale.
/// </summary>
internal sealed class ScaleRecord : BlockHeader, global::System.IEquatable<ScaleRecord>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Vector2 scale;

	public ScaleRecord(ElementType type, ushort version, uint headerSize, uint dataLength, Vector2 scale)
		: base(type, version, headerSize, dataLength)
	{
		this.scale = scale;
	}

	protected ScaleRecord(ScaleRecord original)
		: base(original)
	{
		scale = original.scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type GetTypeKey()
	{
		return typeof(ScaleRecord);
	}

	public Vector2 GetScale()
	{
		return scale;
	}

	/// <summary>
	/// The two floats are read in argument order, X first and then Y, because C# evaluates
	/// arguments left to right.
	/// </summary>
	public static ScaleRecord Read(Stream stream, ElementType type, ushort version, uint headerSize, uint dataLength)
	{
		return new ScaleRecord(type, version, headerSize, dataLength, new Vector2(BinaryIO.baax(stream), BinaryIO.baax(stream)));
	}

	/// <summary>
	/// Hands the target a scale matrix built from the stored factors.
	/// </summary>
	public override void Accept(RecordBase target)
	{
		target.akdh(Matrix3x2.CreateScale(GetScale()));
	}

	/// <summary>
	/// AppendFields here always returns true, so a space always comes before the closing brace.
	/// </summary>
	public override string ToString()
	{
		global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder(StringLookup.ogo(-1326002332));
		stringBuilder.Append(StringLookup.ogo(-1325992996));
		if (AppendFields(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A separator is added only when the base type wrote fields of its own.
	/// </summary>
	protected override bool AppendFields(global::System.Text.StringBuilder builder)
	{
		if (base.AppendFields(builder))
		{
			builder.Append(StringLookup.ogo(-1325994642));
		}
		builder.Append(StringLookup.ogo(-1326002278));
		builder.Append(GetScale().ToString());
		return true;
	}

	public static bool operator !=(ScaleRecord left, ScaleRecord right)
	{
		return !(left == right);
	}

	/// <summary>
	/// The same reference, including two nulls, is equal; a null left operand with a non-null right
	/// is unequal; otherwise Equals(ScaleRecord) decides.
	/// </summary>
	public static bool operator ==(ScaleRecord left, ScaleRecord right)
	{
		return (object)left == (object)right || (object)left != null && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Combines the base hash and the vector hash with a fixed multiplier, so records that are
		// equal give equal hashes.
		return base.GetHashCode() * -1521134295 + EqualityComparer<Vector2>.Default.GetHashCode(scale);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ScaleRecord);
	}

	/// <summary>
	/// Routes through the virtual object.Equals, which reaches Equals(object) and then
	/// Equals(ScaleRecord), so a header that is not a ScaleRecord compares unequal.
	/// </summary>
	public sealed override bool Equals(BlockHeader other)
	{
		return ((global::System.Object)this).Equals((global::System.Object)other);
	}

	/// <summary>
	/// Equal when it is the same instance, or when the base header fields match and both vectors
	/// are equal component by component.
	/// </summary>
	public bool Equals(ScaleRecord other)
	{
		if ((object)this != other)
		{
			if (other != null && base.Equals((BlockHeader)other))
			{
				return EqualityComparer<Vector2>.Default.Equals(scale, other.scale);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// The copy constructor takes the header through the base type and then the scale.
	/// </summary>
	public override ScaleRecord CloneBlock()
	{
		return new ScaleRecord(this);
	}

	public void Deconstruct(out ElementType type, out ushort version, out uint headerSize, out uint dataLength, out Vector2 scale)
	{
		type = BlockType();
		version = Version();
		headerSize = HeaderSize();
		dataLength = DataLength();
		scale = GetScale();
	}
}
/// <summary>
/// WMF record whose parameters are a single 16-bit region index.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_INVERTREGION, Size = 4u)]
internal sealed class InvertRegionRecord : WmfRecordBase
{
	private ushort regionIndex;

	public ushort GetRegionIndex()
	{
		return regionIndex;
	}

	public void SetRegionIndex(ushort value)
	{
		regionIndex = value;
	}

	/// <summary>
	/// Reads only the index, while WriteParameters lets the base write its part before the index.
	/// </summary>
	public override void ReadParameters(BinaryReader reader)
	{
		SetRegionIndex(reader.ReadUInt16());
	}

	public override void WriteParameters(BinaryWriter writer)
	{
		base.WriteParameters(writer);
		writer.Write(GetRegionIndex());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringLookup.ogo(-1326183159) + GetRegionIndex());
	}
}
/// <summary>
/// PDF text annotation backed by a dictionary: contents, open flag, icon name, state and state
/// model live as dictionary entries, and the popup is created on first request.
/// </summary>
internal sealed class TextAnnotation : erj
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryKey OpenKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryKey NameKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryKey StateKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryKey StateModelKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private itd popup;

	/// <summary>
	/// Defines the Open, Name, State and StateModel keys, the last two marked for PDF 1.5, and
	/// registers a factory with IContentSource2.agyp that wraps a dictionary in a TextAnnotation.
	/// </summary>
	static TextAnnotation()
	{
		OpenKey = new PdfDictionaryKey(StringLookup.ogo(-1326389978), PdfObjectTypeMask.Boolean, 402, ExtentSize.PDF_1_0, ResolutionMode.Optional);
		NameKey = new PdfDictionaryKey(StringLookup.ogo(-1326084314), PdfObjectTypeMask.Name, 402, ExtentSize.PDF_1_0, ResolutionMode.Optional);
		StateKey = new PdfDictionaryKey(StringLookup.ogo(-1326389971), PdfObjectTypeMask.String, 402, ExtentSize.PDF_1_5, ResolutionMode.Optional);
		StateModelKey = new PdfDictionaryKey(StringLookup.ogo(-1326389935), PdfObjectTypeMask.String, 402, ExtentSize.PDF_1_5, ResolutionMode.Optional);
		IContentSource2.agyp(iih.btjy<TextAnnotation>((PdfDictionary dictionary) => new TextAnnotation(dictionary)));
	}

	private TextAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	/// <summary>
	/// Builds a new annotation over a fresh dictionary, typed Text and given the bounds.
	/// </summary>
	internal static TextAnnotation Create(RectangleBase bounds)
	{
		TextAnnotation annotation = new TextAnnotation(PdfDictionary.anft());
		annotation.__nd89994b9e5728c76a8edcafa(bounds);
		return annotation;
	}

	private protected override void __nd89994b9e5728c76a8edcafa(RectangleBase bounds)
	{
		xwf(eyb.Text);
		xwk(bounds);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override eyb Kind()
	{
		return eyb.Text;
	}

	/// <summary>
	/// Created lazily and cached, so every call returns the same popup object.
	/// </summary>
	public itd GetOrCreatePopup()
	{
		return popup ?? (popup = new itd(this));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private protected override FormFieldBase PopupReference()
	{
		return GetOrCreatePopup();
	}

	public string GetContents()
	{
		return __n9303a0d9ca8726e1f124aecd();
	}

	public void SetContents(string value)
	{
		__n889f2bf7fa6041d64093cda3(value);
	}

	/// <summary>
	/// A missing Open entry falls back to the default from FontDescriptor2.ayly().
	/// </summary>
	public bool GetOpen()
	{
		return ((FontDescriptor2)xwb.angr(OpenKey) ?? FontDescriptor2.ayly()).ayma();
	}

	/// <summary>
	/// true stores the aylz() value and false removes the entry, so a closed note is written as an
	/// absent key.
	/// </summary>
	public void SetOpen(bool value)
	{
		xwb.angs(OpenKey, value ? FontDescriptor2.aylz() : null);
	}

	/// <summary>
	/// TextNote is stored as no entry at all; any other icon is converted through jnb.cbhw.
	/// </summary>
	internal void SetIconName(eni icon)
	{
		xwb.angs(NameKey, (icon == eni.TextNote) ? null : jnb.cbhw(icon));
	}

	internal override bgh CloneEmpty(RectangleBase bounds)
	{
		return Create(bounds);
	}

	/// <summary>
	/// The base copy runs first, then the text-specific copy; source must be a TextAnnotation, or
	/// the cast throws InvalidCastException.
	/// </summary>
	internal override void CopyFrom(bgh source)
	{
		base.CopyFrom(source);
		CopyFrom((TextAnnotation)source);
	}

	/// <summary>
	/// Name, State and StateModel are copied as raw entries, so an entry missing from source also
	/// clears it here.
	/// </summary>
	private void CopyFrom(TextAnnotation source)
	{
		SetContents(source.GetContents());
		SetOpen(source.GetOpen());
		xwb.angs(NameKey, source.xwb.angr(NameKey));
		xwb.angs(StateKey, source.xwb.angr(StateKey));
		xwb.angs(StateModelKey, source.xwb.angr(StateModelKey));
	}
}
