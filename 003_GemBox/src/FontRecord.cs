/*
 * Holds one font definition that is stored little-endian as six 32-bit values followed by the face
 * name at two bytes per character. SetHeader converts the stored size on its first call, fetches a
 * font from the drawing context's cache and reuses that handle afterwards. Equality and hashing
 * cover the type, every stored field and the cached handle. Clone copies the fields and the
 * handle, while Deconstruct exposes only the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class FontRecord : IDataBlock, IEquatable<FontRecord>
{
	/// <summary>
	/// Arguments fill recordId, size, unit, flags, familyId and faceName in that order, whatever
	/// their parameter names.
	/// </summary>
	public FontRecord(uint length, float resolution, FontUnit resUnit, int mode, uint fontNameLength, string fontName)
	{
		this.recordId = length;
		this.size = resolution;
		this.unit = resUnit;
		this.flags = mode;
		this.familyId = fontNameLength;
		this.faceName = fontName;
	}

	/// <summary>
	/// Copies the cached handle too, so the clone reuses the same font and compares equal to its
	/// source.
	/// </summary>
	protected FontRecord(FontRecord source)
	{
		this.fontHandle = source.fontHandle;
		this.recordId = source.recordId;
		this.size = source.size;
		this.unit = source.unit;
		this.flags = source.flags;
		this.familyId = source.familyId;
		this.faceName = source.faceName;
	}

	protected Type GetRuntimeType()
	{
		return typeof(FontRecord);
	}

	/// <summary>
	/// Example: a five-character face name gives 24 + 5 * 2 = 34 bytes.
	/// </summary>
	[SpecialName]
	public uint GetSize()
	{
		return (uint)(24 + this.GetFaceName().Length * 2);
	}

	public uint GetRecordId()
	{
		return this.recordId;
	}

	public float GetSize2()
	{
		return this.size;
	}

	public FontUnit GetUnit()
	{
		return this.unit;
	}

	public int GetFlags()
	{
		return this.flags;
	}

	public uint GetFamilyId()
	{
		return this.familyId;
	}

	public string GetFaceName()
	{
		return this.faceName;
	}

	/// <summary>
	/// Reads the fields in WriteTo's order. The sixth value is the face name's character count, and
	/// the unchecked cast turns a count above int.MaxValue into a negative number.
	/// </summary>
	public static FontRecord Read(Stream stream)
	{
		uint length = StreamExtensions.ReadUInt32LE(stream);
		float resolution = StreamExtensions.ReadSingleLE(stream);
		FontUnit resUnit = (FontUnit)StreamExtensions.ReadUInt32LE(stream);
		int mode = StreamExtensions.ReadInt32LE(stream);
		uint fontNameLength = StreamExtensions.ReadUInt32LE(stream);
		uint nameLength = StreamExtensions.ReadUInt32LE(stream);
		string fontName = StreamExtensions.ReadUnicodeString(stream, unchecked((int)nameLength));
		return new FontRecord(length, resolution, resUnit, mode, fontNameLength, fontName);
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions.WriteUInt32LE(stream, this.GetRecordId());
		StreamExtensions.WriteSingleLE(stream, this.GetSize2());
		StreamExtensions.WriteEnum<FontUnit>(stream, this.GetUnit());
		StreamExtensions.WriteInt32LE(stream, this.GetFlags());
		StreamExtensions.WriteUInt32LE(stream, this.GetFamilyId());
		// The count written is in characters, matching what Read passes to ReadUnicodeString.
		StreamExtensions.WriteUInt32LE(stream, checked((uint)this.GetFaceName().Length));
		StreamExtensions.WriteUnicodeString(stream, this.GetFaceName(), this.GetFaceName().Length);
	}

	/// <summary>
	/// Only the first call builds the font; later calls select the stored handle without converting
	/// again.
	/// </summary>
	public void SetHeader(DrawingContext context)
	{
		if (this.fontHandle == null)
		{
			// Bit 0 of flags selects bold and bit 1 selects italic.
			bool bold = (this.GetFlags() & 1) != 0;
			bool italic = (this.GetFlags() & 2) != 0;
			double num = this.GetSize2();
			// Converts the size to points at 72 per inch; units that are not listed keep the
			// stored number.
			switch (this.GetUnit())
			{
			case FontUnit.Inch:
				num = this.GetSize2() * 72f;
				break;
			case FontUnit.Millimeter:
				num = this.GetSize2() * 72f / 25.4;
				break;
			case FontUnit.Pixel:
				num = this.GetSize2() * 72f / 96f;
				break;
			case FontUnit.Document:
				num = this.GetSize2() * 72f / 300f;
				break;
			case FontUnit.Display:
				num = this.GetSize2() * 72f / 96f;
				break;
			}
			// Multiplying points by 4/3 gives 96-per-inch units. Example: 12 pixels become 12 * 72
			// / 96 = 9 points, then 12 again; 10 millimeters become about 28.35 points, then about
			// 37.8.
			num = num * 4.0 / 3.0;
			this.fontHandle = context.GetFontCache().GetFont(this.GetFaceName(), italic, bold, num);
		}
		context.SelectFont(this.fontHandle);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder("KCLREO|cdfg");
		stringBuilder.Append("MD");
		if (this.AppendFields(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Checks stack depth before appending and always returns true, so ToString always adds a space
	/// before the closing brace.
	/// </summary>
	protected bool AppendFields(StringBuilder builder)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append("_main  _hjLM");
		builder.Append(this.GetSize().ToString());
		builder.Append("igre = ");
		builder.Append(this.GetRecordId().ToString());
		builder.Append("fgsrZd = ");
		builder.Append(this.GetSize2().ToString());
		builder.Append("fgsr_gtph = ");
		builder.Append(this.GetUnit().ToString());
		builder.Append("igrhgs = ");
		builder.Append(this.GetFlags().ToString());
		builder.Append("igre_gfd  = ");
		builder.Append(this.GetFamilyId().ToString());
		builder.Append("igre_ok  = ");
		builder.Append(this.GetFaceName());
		return true;
	}

	public static bool operator !=(FontRecord left, FontRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(FontRecord left, FontRecord right)
	{
		// Two nulls are equal, and a null left side equals only null.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		// The cached handle is part of the hash, so the hash changes when SetHeader first runs; a
		// record should not sit in a hash set across that call.
		return ((((((EqualityComparer<Type>.Default.GetHashCode(this.GetRuntimeType()) * -1521134295 + EqualityComparer<FontHandle>.Default.GetHashCode(this.fontHandle)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.recordId)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(this.size)) * -1521134295 + EqualityComparer<FontUnit>.Default.GetHashCode(this.unit)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.flags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.familyId)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.faceName);
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as FontRecord);
	}

	public bool Equals(FontRecord other)
	{
		// A record that has run SetHeader differs from an otherwise identical record that has not.
		// Size is compared with float equality rules, under which NaN equals NaN.
		return (object)this == (object)other || ((object)other != null && (this.GetRuntimeType() == other.GetRuntimeType() && EqualityComparer<FontHandle>.Default.Equals(this.fontHandle, other.fontHandle) && EqualityComparer<uint>.Default.Equals(this.recordId, other.recordId) && EqualityComparer<float>.Default.Equals(this.size, other.size) && EqualityComparer<FontUnit>.Default.Equals(this.unit, other.unit) && EqualityComparer<int>.Default.Equals(this.flags, other.flags) && EqualityComparer<uint>.Default.Equals(this.familyId, other.familyId) && EqualityComparer<string>.Default.Equals(this.faceName, other.faceName)));
	}

	public FontRecord Clone()
	{
		return new FontRecord(this);
	}

	/// <summary>
	/// Gives the stored fields only; the cached handle is left out.
	/// </summary>
	public void Deconstruct(out uint recordId, out float size, out FontUnit unit, out int flags, out uint familyId, out string faceName)
	{
		recordId = this.GetRecordId();
		size = this.GetSize2();
		unit = this.GetUnit();
		flags = this.GetFlags();
		familyId = this.GetFamilyId();
		faceName = this.GetFaceName();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontHandle fontHandle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint recordId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontUnit unit;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint familyId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string faceName;
}
