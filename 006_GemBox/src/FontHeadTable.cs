/*
 * Groups several small helpers for fonts, bitmaps, hashing, RTF tokens, transforms and text
 * metrics; only DigestCalculator keeps any static state, a salt array shared by its own instances.
 * FontHeadTable and GlyphList look up a named table through an IFontSource, return null when it is
 * absent, and otherwise pass its reader to a reader overload. BitmapRowReader reads one fixed-size
 * row per call and, for 1, 2, 4, 8 and 16-bit samples, turns each later group of samples into
 * running sums of the group before it. DigestCalculator checks its inputs and hands them to a
 * HashInput. AffineTransformOps answers ITransformOps queries with fixed results, copying and
 * reducing Matrix values by their kind.
 */
using System;
using System.Collections.Generic;

internal sealed partial class FontHeadTable : IBinaryLoadable
{
	internal enum HeadFlags : ushort
	{
		None = 0,
		BaselineY0 = 1,
		LeftSidebearingPointAtX0 = 2,
		InstructionDependOnPointSize = 4,
		ForcePPEMToInt = 8,
		InstructionAlterAdvancedWidth = 0x10,
		FontDataLossLess = 0x800,
		FontConverted = 0x1000,
		OptimizedForClearType = 0x2000,
		LastResortFont = 0x4000
	}
	/// <summary>
	/// Offset16 and Offset32 take the implicit values 0 and 1 on a 16-bit base, so a stored short
	/// maps straight onto them.
	/// </summary>
	internal enum IndexToLocFormat : short
	{
		Offset16,
		Offset32
	}
	internal enum MacStyle : ushort
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Outline = 8,
		Shadow = 0x10,
		Condensed = 0x20,
		Extended = 0x40
	}
	private readonly DateTime created;
	private readonly HeadFlags flags;
	private readonly IndexToLocFormat indexFormat;
	private readonly ushort unitsPerEm;
	private readonly MacStyle macStyle;
	private readonly DateTime modified;
	private readonly BoundingBox5 bounds;
	private readonly ushort lowestRecPpem;
	/// <summary>
	/// Stores every value as given; no range or consistency checks happen here.
	/// </summary>
	public FontHeadTable(HeadFlags flags, MacStyle macStyle, ushort lowestRecPpem, DateTime created, DateTime modified, BoundingBox5 bounds, ushort unitsPerEm, IndexToLocFormat indexFormat)
	{
		this.flags = flags;
		this.macStyle = macStyle;
		this.lowestRecPpem = lowestRecPpem;
		this.created = created;
		this.modified = modified;
		this.bounds = bounds;
		this.unitsPerEm = unitsPerEm;
		this.indexFormat = indexFormat;
	}
	public DateTime GetCreated()
	{
		return created;
	}
	public HeadFlags GetFlags()
	{
		return flags;
	}
	public IndexToLocFormat GetIndexFormat()
	{
		return indexFormat;
	}
	public ushort GetUnitsPerEm()
	{
		return unitsPerEm;
	}
	public MacStyle GetMacStyle()
	{
		return macStyle;
	}
	public DateTime GetModified()
	{
		return modified;
	}
	public BoundingBox5 GetBounds()
	{
		return bounds;
	}
	public ushort GetLowestRecPpem()
	{
		return lowestRecPpem;
	}
	/// <summary>
	/// Returns null when the source has no such table, so callers must check before using the
	/// result.
	/// </summary>
	public static FontHeadTable Load(IFontSource source)
	{
		if (!source.TryGetTable(ResourceStrings.GetString(-1865270888), out BigEndianReader reader))
		{
			return null;
		}
		// The using block disposes the table reader once the reader overload returns or throws.
		using (reader)
		{
			return Load(reader);
		}
	}
}
internal sealed class BitmapRowReader : BitmapReaderBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int columns;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int bitsPerComponent;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int colors;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] rowBuffer;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int[] values;
	public BitmapRowReader(int columns, int bitsPerComponent, int colors, System.IO.Stream stream, bool leaveOpen = false)
		: base(stream, leaveOpen)
	{
		this.columns = columns;
		this.bitsPerComponent = bitsPerComponent;
		this.colors = colors;
		// Row length in bits is rounded up to whole bytes: 3 columns × 4 bits × 3 colors = 36
		// bits, and (36 + 7) / 8 = 5 bytes.
		rowBuffer = new byte[(columns * bitsPerComponent * colors + 7) / 8];
		// Holds one running value per column, carried from one group of samples to the next while
		// a row is decoded.
		values = new int[columns];
	}
	protected override bool ReadNextRow()
	{
		int total = 0;
		int read;
		// Stream.Read may return fewer bytes than asked, so reading repeats until the buffer is
		// full or a read returns nothing.
		while (true)
		{
			read = GetStream().Read(rowBuffer, total, rowBuffer.Length - total);
			total += read;
			if (read <= 0 || total >= rowBuffer.Length)
			{
				break;
			}
		}
		// A row with no bytes at all means end of data: the row is set to an empty default segment
		// and false tells the caller to stop.
		if (total == 0)
		{
			SetRow(default(ArraySegment<byte>));
			return false;
		}
		// A short final row is zero-filled so bytes left from the previous row are not decoded as
		// part of this one.
		if (total < rowBuffer.Length)
		{
			Array.Clear(rowBuffer, total, rowBuffer.Length - total);
		}
		int bits = bitsPerComponent;
		switch (bits)
		{
		case 1:
		{
			BitReader1 reader = new BitReader1(rowBuffer, 0, 7);
			// The first group of columns samples is copied unchanged and seeds the running values.
			for (int j = 0; j < columns; j++)
			{
				values[j] = reader.Value();
				reader.MoveNext();
			}
			// Each later group replaces every sample with itself plus the value in the same column
			// of the group before, modulo 2, and writes the result back into the buffer.
			for (int k = 1; k < colors; k++)
			{
				for (int l = 0; l < columns; l++)
				{
					values[l] = (reader.Value() + values[l]) % 2;
					reader.SetValue(values[l]);
					reader.MoveNext();
				}
			}
			break;
		}
		case 2:
		{
			BitReader2 reader = new BitReader2(rowBuffer, 0, 6);
			for (int m = 0; m < columns; m++)
			{
				values[m] = reader.Value();
				reader.MoveNext();
			}
			// Same accumulation for 2-bit samples, wrapping modulo 4.
			for (int n = 1; n < colors; n++)
			{
				for (int column = 0; column < columns; column++)
				{
					values[column] = (reader.Value() + values[column]) % 4;
					reader.SetValue(values[column]);
					reader.MoveNext();
				}
			}
			break;
		}
		case 4:
		{
			NibbleCursor reader = new NibbleCursor(rowBuffer, 0, 4);
			for (int column = 0; column < columns; column++)
			{
				values[column] = reader.Value();
				reader.MoveNext();
			}
			// Same accumulation for 4-bit samples, wrapping modulo 16.
			for (int color = 1; color < colors; color++)
			{
				for (int column = 0; column < columns; column++)
				{
					values[column] = (reader.Value() + values[column]) % 16;
					reader.SetValue(values[column]);
					reader.MoveNext();
				}
			}
			break;
		}
		case 8:
		{
			BitReader8 reader = new BitReader8(rowBuffer, 0);
			for (int column = 0; column < columns; column++)
			{
				values[column] = reader.GetValue();
				reader.MoveNext();
			}
			for (int color = 1; color < colors; color++)
			{
				for (int column = 0; column < columns; column++)
				{
					// Example with 2 columns and 2 colors: bytes 10, 20, 5, 250 give values 10,
					// 20, then 5 + 10 = 15 and (250 + 20) % 256 = 14, so the buffer becomes 10,
					// 20, 15, 14.
					values[column] = (reader.GetValue() + values[column]) % 256;
					reader.SetValue((byte)values[column]);
					reader.MoveNext();
				}
			}
			break;
		}
		case 16:
		{
			BitReader16 reader = new BitReader16(rowBuffer, 0);
			for (int column = 0; column < columns; column++)
			{
				values[column] = reader.Value();
				reader.MoveNext();
			}
			for (int color = 1; color < colors; color++)
			{
				for (int column = 0; column < columns; column++)
				{
					// Sums wrap modulo 65536 so each result still fits the 16-bit sample written
					// back.
					values[column] = (reader.Value() + values[column]) % 65536;
					reader.SetValue(values[column]);
					reader.MoveNext();
				}
			}
			break;
		}
		// For 3-bit samples, and for any depth not listed, the bytes are handed on exactly as
		// read.
		case 3:
			break;
		}
		// The segment spans the whole buffer, zero fill included; the same array is reused on
		// every call, so a row must be consumed before the next read.
		SetRow(new ArraySegment<byte>(rowBuffer));
		return true;
	}
}
internal sealed class DigestCalculator
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly HashInput input;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly byte[] defaultSalt = new byte[1];
	internal DigestCalculator(HashInput input)
	{
		this.input = input;
	}
	/// <summary>
	/// Uses SHA1 and the shared salt.
	/// </summary>
	public DigestCalculator(string text)
		: this(text, HashAlgorithm2.SHA1, defaultSalt)
	{
	}
	public DigestCalculator(string text, string parameter)
		: this(text, HashAlgorithm2.SHA1, defaultSalt, parameter)
	{
	}
	internal DigestCalculator(string text, HashAlgorithm2 algorithm, byte[] salt)
		: this(text, algorithm, salt, (string)null)
	{
	}
	/// <summary>
	/// Checks run in order: null text, then HashAlgorithm2.None, then null salt, each throwing
	/// before anything is built. The algorithm is found in HashCatalog.Default by its enum name,
	/// and a non-null parameter becomes a one-element CryptoParameter array, otherwise null.
	/// </summary>
	internal DigestCalculator(string text, HashAlgorithm2 algorithm, byte[] salt, string parameter)
	{
		ArgumentValidator.NotNull(text, ResourceStrings.GetString(-1864716791));
		if (algorithm == HashAlgorithm2.None)
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865079293));
		}
		ArgumentValidator.NotNull(salt, ResourceStrings.GetString(-1864716673));
		input = new HashInput(text, HashCatalog.Default.Find(algorithm.ToString()), salt, (parameter != null) ? new CryptoParameter[1]
		{
			CryptoParameter.Create(parameter)
		} : null);
	}
	/// <summary>
	/// Nothing is hashed until this call; each call asks the HashInput for its digest again.
	/// </summary>
	public string GetDigest()
	{
		return input.ComputeDigest();
	}
}
internal readonly partial struct FieldMapping
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool isRequired;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly object defaultValue;
	/// <summary>
	/// Stores all five values without validation; any of them may be null.
	/// </summary>
	public FieldMapping(string name, GemBox.Document.Field first, GemBox.Document.Field second, bool isRequired, object defaultValue)
	{
		this.name = name;
		this.first = first;
		this.second = second;
		this.isRequired = isRequired;
		this.defaultValue = defaultValue;
	}
	public string GetName()
	{
		return name;
	}
	public GemBox.Document.Field GetFirst()
	{
		return first;
	}
	public GemBox.Document.Field GetSecond()
	{
		return second;
	}
	public bool GetIsRequired()
	{
		return isRequired;
	}
	public object GetDefaultValue()
	{
		return defaultValue;
	}
}
internal readonly struct TripleUint : IReadableStruct
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint first;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint second;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint third;
	/// <summary>
	/// Private, so Read is the only way to build an instance.
	/// </summary>
	private TripleUint(uint first, uint second, uint third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}
	public uint GetFirst()
	{
		return first;
	}
	public uint GetSecond()
	{
		return second;
	}
	public uint GetThird()
	{
		return third;
	}
	/// <summary>
	/// Reads three consecutive values in field order, 12 bytes in all; byte order is whatever
	/// StreamExtensions6.ReadUInt32 uses.
	/// </summary>
	public static TripleUint Read(System.IO.Stream stream)
	{
		uint num = StreamExtensions6.ReadUInt32(stream);
		uint num2 = StreamExtensions6.ReadUInt32(stream);
		uint num3 = StreamExtensions6.ReadUInt32(stream);
		return new TripleUint(num, num2, num3);
	}
}
internal sealed class GlyphList : IBinaryLoadable, IIndexedSource
{
	private readonly GlyphData[] glyphs;
	/// <summary>
	/// Keeps the array that the entry returns; no copy is made here.
	/// </summary>
	public GlyphList(FontEntry2 entry)
	{
		glyphs = entry.GetGlyphs();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return glyphs.Length;
	}
	public GlyphData GetItemAt(int index)
	{
		// An index outside 0 to Count() - 1 throws the array's IndexOutOfRangeException.
		return glyphs[index];
	}
	/// <summary>
	/// Returns null when the table is absent; when present, the reader overload runs and the reader
	/// is disposed afterward.
	/// </summary>
	public static GlyphList Load(IFontSource source)
	{
		if (!source.TryGetTable(ResourceStrings.GetString(-1865265019), out BigEndianReader reader))
		{
			return null;
		}
		using (reader)
		{
			return Load(reader);
		}
	}
	/// <summary>
	/// Throws NotSupportedException for every input, without reading from the reader.
	/// </summary>
	public static GlyphList Load(BigEndianReader reader)
	{
		throw new NotSupportedException(ResourceStrings.GetString(-1865265014));
	}
}
internal sealed class GammaLookupTable : GammaCurveBase
{
	public GammaLookupTable(BorderSide side, int size, byte maxValue)
		: base(side, size, maxValue)
	{
		// Only the first value of the side decides the exponent, and one exponent serves the whole
		// table.
		double exponent = BorderSide.ToExponent(side.GetValueAt(0));
		for (int i = 0; i < size; i++)
		{
			// Maps each index onto 0..1, raises it to the exponent, scales it by maxValue and
			// rounds half up: with size 256, maxValue 255 and exponent 2, index 128 gives
			// (128/255)² × 255 ≈ 64.25, then floor(64.75) = 64.
			table[i] = (byte)Math.Floor(Math.Pow((double)i / (double)(size - 1), exponent) * (double)(int)maxValue + 0.5);
		}
	}
}
internal sealed class GroupEndMarker : RtfToken
{
	public GroupEndMarker()
	{
	}
	/// <summary>
	/// Always reports GroupEnd, whatever the instance.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override RtfTokenKind Kind()
	{
		return RtfTokenKind.GroupEnd;
	}
	public override string ToString()
	{
		return ResourceStrings.GetString(-1865225910);
	}
}
internal sealed class AffineTransformOps : ITransformOps
{
	public AffineTransformOps()
	{
	}
	/// <summary>
	/// Returns 1 whatever the matrix holds.
	/// </summary>
	public double GetDeterminant(in Matrix matrix)
	{
		return 1.0;
	}
	public bool IsInvertible(ref Matrix matrix)
	{
		return true;
	}
	/// <summary>
	/// Copies only the fields that matter for the source's kind. An Identity source writes nothing,
	/// so the target keeps its earlier fields and kind; a Translation source forces M11 and M22 to
	/// 1.
	/// </summary>
	public void CopyTo(in Matrix source, ref Matrix target)
	{
		switch (source.Kind)
		{
		case MatrixKind.Identity:
			break;
		case MatrixKind.Translation:
			target.M11 = (target.M22 = 1.0);
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.Translation;
			break;
		case MatrixKind.Scaling:
			target.M11 = source.M11;
			target.M22 = source.M22;
			target.Kind = MatrixKind.Scaling;
			break;
		case MatrixKind.TranslationScaling:
			target.M11 = source.M11;
			target.M22 = source.M22;
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.TranslationScaling;
			break;
		case MatrixKind.Unknown:
			target.M11 = source.M11;
			target.M12 = source.M12;
			target.M21 = source.M21;
			target.M22 = source.M22;
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.Unknown;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Same per-kind copy as CopyTo, with the target passed first.
	/// </summary>
	public void CopyFrom(ref Matrix target, in Matrix source)
	{
		switch (source.Kind)
		{
		case MatrixKind.Identity:
			break;
		case MatrixKind.Translation:
			target.M11 = (target.M22 = 1.0);
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.Translation;
			break;
		case MatrixKind.Scaling:
			target.M11 = source.M11;
			target.M22 = source.M22;
			target.Kind = MatrixKind.Scaling;
			break;
		case MatrixKind.TranslationScaling:
			target.M11 = source.M11;
			target.M22 = source.M22;
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.TranslationScaling;
			break;
		case MatrixKind.Unknown:
			target.M11 = source.M11;
			target.M12 = source.M12;
			target.M21 = source.M21;
			target.M22 = source.M22;
			target.OffsetX = source.OffsetX;
			target.OffsetY = source.OffsetY;
			target.Kind = MatrixKind.Unknown;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Marks the matrix as a pure translation with unit diagonal; M12 and M21 are not touched.
	/// </summary>
	public void SetTranslation(ref Matrix matrix, in Point2D offset)
	{
		matrix.M11 = (matrix.M22 = 1.0);
		matrix.OffsetX = offset.X();
		matrix.OffsetY = offset.Y();
		matrix.Kind = MatrixKind.Translation;
	}
	/// <summary>
	/// Only OffsetX changes; OffsetY keeps whatever it held before.
	/// </summary>
	public void SetTranslationX(ref Matrix matrix, double offsetX)
	{
		matrix.M11 = (matrix.M22 = 1.0);
		matrix.OffsetX = offsetX;
		matrix.Kind = MatrixKind.Translation;
	}
	/// <summary>
	/// Only OffsetY changes; OffsetX keeps whatever it held before.
	/// </summary>
	public void SetTranslationY(ref Matrix matrix, double offsetY)
	{
		matrix.M11 = (matrix.M22 = 1.0);
		matrix.OffsetY = offsetY;
		matrix.Kind = MatrixKind.Translation;
	}
	/// <summary>
	/// Leaves resultX and resultY exactly as the caller passed them.
	/// </summary>
	public void ApplyToPoint(in Matrix matrix, double x, double y, ref double resultX, ref double resultY)
	{
	}
	/// <summary>
	/// Returns the point unchanged for any matrix.
	/// </summary>
	public Point2D ApplyToPoint(in Matrix matrix, in Point2D point)
	{
		return point;
	}
	public void ApplyToPath(in Matrix matrix, ref DoubleRect rect)
	{
	}
	/// <summary>
	/// Reads the offset from other without consulting the comparer, and always reports success.
	/// </summary>
	public bool TryGetTranslationX(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double offsetX)
	{
		offsetX = other.OffsetX;
		return true;
	}
	public bool TryGetTranslationY(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double offsetY)
	{
		offsetY = other.OffsetY;
		return true;
	}
	public bool TryGetTranslation(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out Point2D offset)
	{
		offset = new Point2D(other.OffsetX, other.OffsetY);
		return true;
	}
	/// <summary>
	/// Rewrites other in place when its linear part equals identity under the comparer, so the
	/// tolerance is the caller's choice. Identity and Translation pass with no change.
	/// </summary>
	public bool TryReduceToTranslation(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer)
	{
		switch (other.Kind)
		{
		case MatrixKind.Identity:
		case MatrixKind.Translation:
			return true;
		case MatrixKind.Scaling:
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M22, 1.0))
			{
				// A unit Scaling matrix becomes Identity with its diagonal stored as 0, matching
				// how TryReduceToIdentity stores Identity; it still counts as success.
				other.M11 = (other.M22 = 0.0);
				other.Kind = MatrixKind.Identity;
				return true;
			}
			return false;
		case MatrixKind.TranslationScaling:
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M22, 1.0))
			{
				// Offsets are kept and only the kind changes, because M11 and M22 already equal 1
				// under the comparer.
				other.Kind = MatrixKind.Translation;
				return true;
			}
			return false;
		case MatrixKind.Unknown:
			// Both off-diagonal terms must equal 0 and both diagonal terms 1 under the comparer;
			// otherwise other is left unchanged and false is returned.
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M12, 0.0) && comparer.Equals(other.M21, 0.0) && comparer.Equals(other.M22, 1.0))
			{
				other.Kind = MatrixKind.Translation;
				return true;
			}
			return false;
		default:
			return false;
		}
	}
	/// <summary>
	/// Each kind checks only the fields it uses, and on success clears those fields to 0 and sets
	/// the kind to Identity. For example, a Translation with offsets 0 and 1e-12 becomes Identity
	/// only if the comparer counts 1e-12 as equal to 0.
	/// </summary>
	public bool TryReduceToIdentity(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer)
	{
		switch (other.Kind)
		{
		case MatrixKind.Identity:
			return true;
		case MatrixKind.Translation:
			if (comparer.Equals(other.OffsetX, 0.0) && comparer.Equals(other.OffsetY, 0.0))
			{
				other.M11 = (other.M22 = (other.OffsetX = (other.OffsetY = 0.0)));
				other.Kind = MatrixKind.Identity;
				return true;
			}
			return false;
		case MatrixKind.Scaling:
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M22, 1.0))
			{
				other.M11 = (other.M22 = 0.0);
				other.Kind = MatrixKind.Identity;
				return true;
			}
			return false;
		case MatrixKind.TranslationScaling:
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M22, 1.0) && comparer.Equals(other.OffsetX, 0.0) && comparer.Equals(other.OffsetY, 0.0))
			{
				other.M11 = (other.M22 = (other.OffsetX = (other.OffsetY = 0.0)));
				other.Kind = MatrixKind.Identity;
				return true;
			}
			return false;
		case MatrixKind.Unknown:
			if (comparer.Equals(other.M11, 1.0) && comparer.Equals(other.M12, 0.0) && comparer.Equals(other.M21, 0.0) && comparer.Equals(other.M22, 1.0) && comparer.Equals(other.OffsetX, 0.0) && comparer.Equals(other.OffsetY, 0.0))
			{
				other.M11 = (other.M12 = (other.M21 = (other.M22 = (other.OffsetX = (other.OffsetY = 0.0)))));
				other.Kind = MatrixKind.Identity;
				return true;
			}
			return false;
		default:
			return false;
		}
	}
	/// <summary>
	/// Both scale queries return 1 for any matrix.
	/// </summary>
	public double GetScaleX(in Matrix matrix)
	{
		return 1.0;
	}
	public double GetScaleY(in Matrix matrix)
	{
		return 1.0;
	}
	/// <summary>
	/// Always succeeds with scale 1 and a default offset, whatever the matrix holds.
	/// </summary>
	public bool TryDecompose(ref Matrix matrix, out double scale, out Point2D offset)
	{
		scale = 1.0;
		offset = default(Point2D);
		return true;
	}
	public bool TryDecomposeScale(ref Matrix matrix, out double scale, out Point2D offset)
	{
		scale = 1.0;
		offset = default(Point2D);
		return true;
	}
	/// <summary>
	/// Returns Matrix3x2.Identity; the matrix and origin do not affect the result.
	/// </summary>
	public System.Numerics.Matrix3x2 ToMatrix(in Matrix matrix, Point2D origin)
	{
		return System.Numerics.Matrix3x2.Identity;
	}
	/// <summary>
	/// Always yields the unit rectangle and true.
	/// </summary>
	public bool ToPath(in Matrix matrix, out DoubleRect rect)
	{
		rect = DoubleRect.Unit();
		return true;
	}
	/// <summary>
	/// The explicit interface members below only forward to the public methods above, so their
	/// behavior changes only when those methods change.
	/// </summary>
	double ITransformOps.GetDeterminant(in Matrix matrix)
	{
		return GetDeterminant(in matrix);
	}
	void ITransformOps.CopyTo(in Matrix source, ref Matrix target)
	{
		CopyTo(in source, ref target);
	}
	void ITransformOps.CopyFrom(ref Matrix target, in Matrix source)
	{
		CopyFrom(ref target, in source);
	}
	void ITransformOps.SetTranslation(ref Matrix matrix, in Point2D offset)
	{
		SetTranslation(ref matrix, in offset);
	}
	void ITransformOps.ApplyToPoint(in Matrix matrix, double x, double y, ref double resultX, ref double resultY)
	{
		ApplyToPoint(in matrix, x, y, ref resultX, ref resultY);
	}
	Point2D ITransformOps.ApplyToPoint(in Matrix matrix, in Point2D point)
	{
		return ApplyToPoint(in matrix, in point);
	}
	void ITransformOps.ApplyToPath(in Matrix matrix, ref DoubleRect rect)
	{
		ApplyToPath(in matrix, ref rect);
	}
	bool ITransformOps.TryGetTranslationX(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double offsetX)
	{
		return TryGetTranslationX(in matrix, in other, comparer, out offsetX);
	}
	bool ITransformOps.TryGetTranslationY(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out double offsetY)
	{
		return TryGetTranslationY(in matrix, in other, comparer, out offsetY);
	}
	bool ITransformOps.TryGetTranslation(in Matrix matrix, in Matrix other, IEqualityComparer<double> comparer, out Point2D offset)
	{
		return TryGetTranslation(in matrix, in other, comparer, out offset);
	}
	double ITransformOps.GetScaleX(in Matrix matrix)
	{
		return GetScaleX(in matrix);
	}
	double ITransformOps.GetScaleY(in Matrix matrix)
	{
		return GetScaleY(in matrix);
	}
	System.Numerics.Matrix3x2 ITransformOps.ToMatrix(in Matrix matrix, Point2D origin)
	{
		return ToMatrix(in matrix, origin);
	}
	bool ITransformOps.ToPath(in Matrix matrix, out DoubleRect rect)
	{
		return ToPath(in matrix, out rect);
	}
}
internal abstract class TextMetricsBase : IOperations, IEquatableStructure
{
	/// <summary>
	/// The three fields are protected internal so subclasses and the same assembly can write them
	/// directly; most accessors below just return them.
	/// </summary>
	protected internal int primary;
	protected internal int secondary;
	protected internal int tertiary;
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PrimaryValue()
	{
		return primary;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int SecondaryValue()
	{
		return secondary;
	}
	/// <summary>
	/// Offsets and advances return the same fields as the values unless a subclass overrides them.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PrimaryOffset()
	{
		return primary;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int SecondaryOffset()
	{
		return secondary;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PrimaryAdvance()
	{
		return primary;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int SecondaryAdvance()
	{
		return secondary;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int TertiaryValue()
	{
		return tertiary;
	}
	/// <summary>
	/// Extras and flags default to 0 for every instance of the base class.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PrimaryExtra()
	{
		return 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int SecondaryExtra()
	{
		return 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PrimaryFlag()
	{
		return 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int SecondaryFlag()
	{
		return 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual int TertiaryFlag()
	{
		return 0;
	}
	/// <summary>
	/// Each index has width 1 here, so index 0 is the only valid position for the value getters.
	/// </summary>
	public virtual int GetPrimaryWidth(int index)
	{
		return 1;
	}
	public virtual int GetSecondaryWidth(int index)
	{
		return 1;
	}
	/// <summary>
	/// Any index other than 0 throws InvalidOperationException; position is not used.
	/// </summary>
	public virtual int GetPrimaryValue(int index, int position)
	{
		if (index != 0)
		{
			throw new System.InvalidOperationException(ResourceStrings.GetString(-1865182306));
		}
		return primary;
	}
	public virtual int GetSecondaryValue(int index, int position)
	{
		if (index != 0)
		{
			throw new System.InvalidOperationException(ResourceStrings.GetString(-1865182306));
		}
		return secondary;
	}
	public virtual int GetPrimaryAdvance(int index)
	{
		return primary;
	}
	public virtual int GetSecondaryAdvance(int index)
	{
		return secondary;
	}
	/// <summary>
	/// Throws ArgumentException when either argument is non-zero; two zeros pass silently.
	/// </summary>
	public virtual void CheckZero(int first, int second)
	{
		if (first != 0 || second != 0)
		{
			throw new System.ArgumentException();
		}
	}
	public virtual void ThrowUnsupported()
	{
		throw new NotSupportedOperation();
	}
	/// <summary>
	/// Reuses the given point when there is one, zeroing it in place; otherwise it allocates a new
	/// one at the origin.
	/// </summary>
	public virtual IntPoint ResetPoint(IntPoint point)
	{
		if (point != null)
		{
			point.X = 0;
			point.Y = 0;
			return point;
		}
		return new IntPoint(0, 0);
	}
	public virtual int GetPrimaryShift(int index)
	{
		return 0;
	}
	public virtual int GetSecondaryShift(int index)
	{
		return 0;
	}
	/// <summary>
	/// Reuses the given point and sets both coordinates to 1, or allocates a new (1, 1) point when
	/// none is given.
	/// </summary>
	public virtual IntPoint SetUnitPoint(IntPoint point)
	{
		if (point != null)
		{
			point.X = 1;
			point.Y = 1;
			return point;
		}
		return new IntPoint(1, 1);
	}
	public virtual int GetUnitValue()
	{
		return 1;
	}
	/// <summary>
	/// Subclasses supply reset, lookup and header adjustment through these abstract members.
	/// </summary>
	public abstract void Reset();
	public abstract bool HasValue(int index);
	public abstract int GetIndex(int value);
	public abstract ImageHeaderBase ApplyOffset(ImageHeaderBase header, int value);
	public abstract int GetAdvance(int index);
	public abstract ImageHeaderBase ApplyAdvance(ImageHeaderBase header, int value);
	protected TextMetricsBase()
	{
	}
}
