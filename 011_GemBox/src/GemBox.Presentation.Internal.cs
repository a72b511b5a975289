/*
 * Holds internal helpers used when reading and writing documents. PdfDictionaryBase wraps a
 * PdfDictionary that points back to it and exposes an action type and a parent link. ObjectReader
 * seeks to an offset and builds an element or a placeholder. DateTimeValue is a comparable
 * timestamp. BitWriter2 packs bits most-significant first and reserves a bit after each marker
 * byte. CellBorder is an immutable style value whose With methods copy on change. Other classes
 * hold preset styles, convert picture fills, build the FAT and DIFAT tables of a compound file
 * from sector entries, and fetch resource bytes over HTTP.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.IO.Packaging;
using System.Buffers;
using System.Drawing.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.DrawingML;
using GemBox.Presentation;
using Math = System.Math;
using AttributeTargets = System.AttributeTargets;
using DrawingColor = System.Drawing.Color;
using ListDictionary = System.Collections.Specialized.ListDictionary;
using RectangleF = System.Drawing.RectangleF;

internal abstract partial class PdfDictionaryBase : ObjectBase
{
	/// <summary>
	/// Entry that SetContent writes, declared as a required Name entry from PDF 1.0.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName ActionTypeEntry = new VersionedName(StringTable.bvwc(-1060729978), PdfObjectType.Name, 422, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
	/// <summary>
	/// Optional entry from PDF 1.2 that the Parent property reads and writes.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName ParentEntry = new VersionedName(StringTable.bvwc(-1060961875), (PdfObjectType)96, 422, PdfVersion.PDF_1_2, ReferenceFlags.Optional, null);
	/// <summary>
	/// Stores the dictionary and sets its cfcv to this wrapper, so the storage and its wrapper
	/// refer to each other; subclasses pass in the result of CreateStorage.
	/// </summary>
	private protected PdfDictionaryBase(PdfDictionary dictionary)
	{
		this.bpcx = dictionary;
		this.bpcx.cfcv = this;
	}
	/// <summary>
	/// Source and GetStorage both return the same dictionary passed to the constructor.
	/// </summary>
	internal sealed override ObjectSource Source
	{
		get
		{
			return bpcx;
		}
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	internal sealed override PdfDictionary GetStorage()
	{
		return bpcx;
	}
	public abstract LinkActionType GetActionType();

	/// <summary>
	/// Builds a dictionary with bika(3) and registers it through IndirectObject.Create before
	/// handing it to a subclass constructor.
	/// </summary>
	private protected static PdfDictionary CreateStorage()
	{
		var dictionary = PdfDictionary.bika(3);
		IndirectObject.Create(dictionary);
		return dictionary;
	}

	/// <summary>
	/// Encodes the enum with EnumMapper.ToInvCode and writes it under ActionTypeEntry, replacing
	/// any earlier value.
	/// </summary>
	private protected void SetContent(LinkActionType actionType)
	{
		bpcx.bikz(ActionTypeEntry, EnumMapper.ToInvCode(actionType));
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	internal PdfDictionaryBase Parent
	{
		// Returns null when the entry is absent or holds anything other than a PdfDictionary;
		// otherwise the dictionary is turned into its wrapper by bpcy.
		get
		{
			if (bpcx.biky(ParentEntry) is PdfDictionary parentDictionary)
			{
				return bpcy(parentDictionary);
			}
			return null;
		}
		// Stores the editable version of the new parent's storage; a null value passes null to
		// bikz.
		set
		{
			bpcx.bikz(ParentEntry, value?.GetStorage().GetEditableVersion(false));
		}
	}
}

internal static class ObjectReader
{
	/// <summary>
	/// Seeks to the absolute offset before reading a flag with bkqc. Only a flag of 1 hands the
	/// reader, offset, options and factory to ElementFactory; any other flag yields a new
	/// NullBlendPass, so the caller gets an object rather than null for an absent element.
	/// </summary>
	public static EffectBase ReadObjectAt(BinaryStreamReader reader, long offset, LoadOptions2 options, Func<ushort, LoadOptions2, BinaryStreamReader, long, EffectBase> factory)
	{
		reader.bkpr(offset, SeekOrigin.Begin);
		EffectBase result;
		if (reader.bkqc() == 1)
		{
			result = ElementFactory.CreateElement(reader, offset, options, factory);
		}
		else
		{
			result = new NullBlendPass();
		}
		return result;
	}
}

internal sealed class DateTimeValue : DataBase, IEquatable<DateTimeValue>
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DateTime timestamp;
	/// <summary>
	/// Uses ColorSpaceKind2.Unknown when no color space is given.
	/// </summary>
	public DateTimeValue(DateTime timestamp) : this(timestamp, ColorSpaceKind2.Unknown)
	{
	}
	public DateTimeValue(DateTime timestamp, ColorSpaceKind2 colorSpace) : base(DataKind.DateTime, colorSpace)
	{
		this.timestamp = timestamp;
	}
	public DateTime GetTimestamp()
	{
		return timestamp;
	}
	/// <summary>
	/// Any DataBase that is not a DateTimeValue compares unequal.
	/// </summary>
	public override bool Equals(DataBase other)
	{
		if (other is DateTimeValue value)
		{
			return Equals(value);
		}
		return false;
	}

	/// <summary>
	/// Null is unequal; otherwise the base data must match before the timestamps are compared with
	/// DateTime.Equals.
	/// </summary>
	public bool Equals(DateTimeValue other)
	{
		if (other == null)
		{
			return false;
		}
		if (this == other)
		{
			return true;
		}
		if (base.Equals(other))
		{
			return GetTimestamp().Equals(other.GetTimestamp());
		}
		return false;
	}
	public override bool Equals(object obj)
	{
		if (obj is DateTimeValue value)
		{
			return Equals(value);
		}
		return false;
	}
	/// <summary>
	/// Combines bbzg() with the timestamp, so values that Equals treats as equal on both parts
	/// produce the same hash.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCode.Combine(bbzg(), GetTimestamp());
	}
}

/// <summary>
/// Writes bits most-significant first into a growing byte array. BitsLeft counts the free bit
/// positions in the byte at ByteIndex. When a byte is completed and equals the value from
/// ByteConverter.aruq(255L), the next byte gets only 7 free positions, so its top bit stays zero.
/// </summary>
internal sealed class BitWriter2
{
	internal byte[] Buffer;
	internal int ByteIndex;
	internal int BitsLeft = 8;
	public BitWriter2()
	{
		// Starts at 32 bytes; both write paths grow the array by 16 bytes at a time.
		Buffer = new byte[32];
	}
	/// <summary>
	/// A partly filled byte counts as a whole byte: ByteIndex 2 with BitsLeft 5 gives 3.
	/// </summary>
	public int GetByteCount()
	{
		if (BitsLeft == 8)
		{
			return ByteIndex;
		}
		return ByteIndex + 1;
	}
	/// <summary>
	/// Returns the live array, which is usually longer than GetByteCount; callers should bound
	/// reads by that count.
	/// </summary>
	public byte[] GetBuffer()
	{
		return Buffer;
	}
	/// <summary>
	/// Passes 0 to ArrayFill.FillByte over the whole buffer; every write ORs bits into the existing
	/// bytes, so a reused writer needs a zeroed buffer.
	/// </summary>
	public void Reset()
	{
		ByteIndex = 0;
		BitsLeft = 8;
		ArrayFill.FillByte(Buffer, 0);
	}
	/// <summary>
	/// The bit is shifted without masking, so it must be 0 or 1.
	/// </summary>
	public void WriteBit(int bit)
	{
		// Pre-decrementing selects the position: on a fresh byte BitsLeft goes from 8 to 7 and a 1
		// becomes 0x80.
		Buffer[ByteIndex] |= (byte)((uint)bit << (--BitsLeft));
		if (BitsLeft <= 0)
		{
			// A completed byte equal to the marker value leaves only 7 positions in the following
			// byte.
			if (Buffer[ByteIndex] != (byte)ByteConverter.aruq(255L))
			{
				BitsLeft = 8;
			}
			else
			{
				BitsLeft = 7;
			}
			ByteIndex++;
			// Grows as soon as ByteIndex reaches the end so the next write always has a byte to OR
			// into.
			if (ByteIndex == Buffer.Length)
			{
				byte[] oldBuffer = Buffer;
				Buffer = new byte[oldBuffer.Length + 16];
				Array.Copy(oldBuffer, 0, Buffer, 0, oldBuffer.Length);
			}
		}
	}
	/// <summary>
	/// Writes the low count bits of value, highest first. The first chunk is not masked, so value
	/// must have no set bits above count.
	/// </summary>
	public void WriteBits(int value, int count)
	{
		// The free bit count is (Length - ByteIndex) * 8 - 8 + BitsLeft. With Length 32, ByteIndex
		// 30 and BitsLeft 8 that is 16, so a 14-bit write (16 <= 14 + 2) grows the buffer once by
		// 16 bytes.
		if ((Buffer.Length - ByteIndex << 3) - 8 + BitsLeft <= count + 2)
		{
			byte[] oldBuffer = Buffer;
			Buffer = new byte[oldBuffer.Length + 16];
			Array.Copy(oldBuffer, 0, Buffer, 0, oldBuffer.Length);
		}
		// Fills the rest of the current byte first. With BitsLeft 3, value 0b10110 and count 5,
		// count drops to 2 and 0b101 is ORed into the low three bits.
		if (count >= BitsLeft)
		{
			count -= BitsLeft;
			Buffer[ByteIndex] |= (byte)((uint)value >> count);
			if (Buffer[ByteIndex] != (byte)ByteConverter.aruq(255L))
			{
				BitsLeft = 8;
			}
			else
			{
				BitsLeft = 7;
			}
			ByteIndex++;
			// Writes whole bytes while enough bits remain. The mask ~(1 << BitsLeft) clears bit 7
			// when only 7 positions are free, keeping the reserved bit zero; with 8 free positions
			// it clears bit 8, which the byte cast drops anyway.
			while (count >= BitsLeft)
			{
				count -= BitsLeft;
				Buffer[ByteIndex] |= (byte)((value >> count) & ~(1 << BitsLeft));
				if (Buffer[ByteIndex] != (byte)ByteConverter.aruq(255L))
				{
					BitsLeft = 8;
				}
				else
				{
					BitsLeft = 7;
				}
				ByteIndex++;
			}
		}
		// Places the remaining low bits at the top of the current byte. Continuing the example,
		// count 2 moves BitsLeft from 8 to 6 and ORs 0b10 << 6.
		if (count > 0)
		{
			BitsLeft -= count;
			Buffer[ByteIndex] |= (byte)((value & ((1 << count) - 1)) << BitsLeft);
		}
		// A write that exactly fills the byte advances ByteIndex with the same marker rule as the
		// loop.
		if (BitsLeft == 0)
		{
			if (Buffer[ByteIndex] != (byte)ByteConverter.aruq(255L))
			{
				BitsLeft = 8;
			}
			else
			{
				BitsLeft = 7;
			}
			ByteIndex++;
		}
	}
	/// <summary>
	/// With a null target, allocates exactly GetByteCount bytes. A supplied target must be at least
	/// that long, or Array.Copy throws; bytes past that count are left untouched.
	/// </summary>
	public byte[] ToArray(byte[] target)
	{
		if (target == null)
		{
			target = new byte[BitsLeft == 8 ? ByteIndex : ByteIndex + 1];
		}
		Array.Copy(Buffer, 0, target, 0, BitsLeft == 8 ? ByteIndex : ByteIndex + 1);
		return target;
	}
	/// <summary>
	/// Reports bits as ByteIndex * 8 + (8 - BitsLeft). The reserved bit after a marker byte is
	/// included, so ByteIndex 1 with BitsLeft 7 reports 9.
	/// </summary>
	public override string ToString()
	{
		return StringTable.bvwc(-1060655602) + ((ByteIndex * 8) + (8 - BitsLeft)).ToString() + StringTable.bvwc(-1060655596) + ByteIndex.ToString() + StringTable.bvwc(-1060655513) + BitsLeft.ToString();
	}
}

internal sealed class PresetStyleCatalog : TextStyles
{
	public static readonly ContentTypeHandler PresetStyle1;
	public static readonly ContentTypeHandler PresetStyle2;
	public static readonly ContentTypeHandler PresetStyle3;
	public static readonly ContentTypeHandler PresetStyle4;
	public static readonly ContentTypeHandler PresetStyle5;
	public static readonly ContentTypeHandler PresetStyle6;
	public static readonly ContentTypeHandler PresetStyle7;
	public static readonly ContentTypeHandler PresetStyle8;
	public static readonly ContentTypeHandler PresetStyle9;
	public static readonly ContentTypeHandler PresetStyle10;
	public static readonly ContentTypeHandler PresetStyle11;
	public static readonly ContentTypeHandler PresetStyle12;
	public static readonly ContentTypeHandler PresetStyle13;
	public static readonly ContentTypeHandler PresetStyle14;
	public static readonly ContentTypeHandler PresetStyle15;
	public static readonly ContentTypeHandler PresetStyle16;
	public static readonly ContentTypeHandler PresetStyle17;
	public static readonly ContentTypeHandler PresetStyle18;
	public static readonly ContentTypeHandler PresetStyle19;
	public static readonly ContentTypeHandler PresetStyle20;
	public static readonly ContentTypeHandler PresetStyle21;
	public static readonly ContentTypeHandler PresetStyle22;
	public PresetStyleCatalog()
	{
	}
	/// <summary>
	/// Builds each of the 22 shared handlers once, and every caller sees the same instance. Styles
	/// 1 to 13 set blov, blox, bloz, blpb and blpd. Styles 1, 2 and 13 share one bloz/blpb pair,
	/// and styles 3 to 12 share another. Style 14 sets only blov, bloz and blpb. Styles 15 to 17
	/// set blov, blox and blpd. Styles 18 to 22 add blpf to those, and styles 19 and 20 share the
	/// same blov value.
	/// </summary>
	static PresetStyleCatalog()
	{
		ContentTypeHandler style1 = new ContentTypeHandler();
		style1.blov(StringTable.bvwc(-1060849340));
		style1.blox(StringTable.bvwc(-1060849402));
		style1.bloz(StringTable.bvwc(-1060680867));
		style1.blpb(StringTable.bvwc(-1060729986));
		style1.blpd(StringTable.bvwc(-1061145039));
		PresetStyle1 = style1;
		ContentTypeHandler style2 = new ContentTypeHandler();
		style2.blov(StringTable.bvwc(-1061145067));
		style2.blox(StringTable.bvwc(-1061144643));
		style2.bloz(StringTable.bvwc(-1060680867));
		style2.blpb(StringTable.bvwc(-1060729986));
		style2.blpd(StringTable.bvwc(-1061144581));
		PresetStyle2 = style2;
		ContentTypeHandler style3 = new ContentTypeHandler();
		style3.blov(StringTable.bvwc(-1060854157));
		style3.blox(StringTable.bvwc(-1060854125));
		style3.bloz(StringTable.bvwc(-1060680484));
		style3.blpb(StringTable.bvwc(-1060729618));
		style3.blpd(StringTable.bvwc(-1061144617));
		PresetStyle3 = style3;
		ContentTypeHandler style4 = new ContentTypeHandler();
		style4.blov(StringTable.bvwc(-1061144773));
		style4.blox(StringTable.bvwc(-1061144761));
		style4.bloz(StringTable.bvwc(-1060680484));
		style4.blpb(StringTable.bvwc(-1060729618));
		style4.blpd(StringTable.bvwc(-1061156720));
		PresetStyle4 = style4;
		ContentTypeHandler style5 = new ContentTypeHandler();
		style5.blov(StringTable.bvwc(-1060849451));
		style5.blox(StringTable.bvwc(-1060849526));
		style5.bloz(StringTable.bvwc(-1060680484));
		style5.blpb(StringTable.bvwc(-1060729618));
		style5.blpd(StringTable.bvwc(-1061156615));
		PresetStyle5 = style5;
		ContentTypeHandler style6 = new ContentTypeHandler();
		style6.blov(StringTable.bvwc(-1060854012));
		style6.blox(StringTable.bvwc(-1060853767));
		style6.bloz(StringTable.bvwc(-1060680484));
		style6.blpb(StringTable.bvwc(-1060729618));
		style6.blpd(StringTable.bvwc(-1061156654));
		PresetStyle6 = style6;
		ContentTypeHandler style7 = new ContentTypeHandler();
		style7.blov(StringTable.bvwc(-1060849171));
		style7.blox(StringTable.bvwc(-1060849576));
		style7.bloz(StringTable.bvwc(-1060680484));
		style7.blpb(StringTable.bvwc(-1060729618));
		style7.blpd(StringTable.bvwc(-1061156853));
		PresetStyle7 = style7;
		ContentTypeHandler style8 = new ContentTypeHandler();
		style8.blov(StringTable.bvwc(-1060854424));
		style8.blox(StringTable.bvwc(-1060854307));
		style8.bloz(StringTable.bvwc(-1060680484));
		style8.blpb(StringTable.bvwc(-1060729618));
		style8.blpd(StringTable.bvwc(-1061156760));
		PresetStyle8 = style8;
		ContentTypeHandler style9 = new ContentTypeHandler();
		style9.blov(StringTable.bvwc(-1060854699));
		style9.blox(StringTable.bvwc(-1060854773));
		style9.bloz(StringTable.bvwc(-1060680484));
		style9.blpb(StringTable.bvwc(-1060729618));
		style9.blpd(StringTable.bvwc(-1061156799));
		PresetStyle9 = style9;
		ContentTypeHandler style10 = new ContentTypeHandler();
		style10.blov(StringTable.bvwc(-1060855281));
		style10.blox(StringTable.bvwc(-1060855071));
		style10.bloz(StringTable.bvwc(-1060680484));
		style10.blpb(StringTable.bvwc(-1060729618));
		style10.blpd(StringTable.bvwc(-1061156424));
		PresetStyle10 = style10;
		ContentTypeHandler style11 = new ContentTypeHandler();
		style11.blov(StringTable.bvwc(-1060854835));
		style11.blox(StringTable.bvwc(-1060854851));
		style11.bloz(StringTable.bvwc(-1060680484));
		style11.blpb(StringTable.bvwc(-1060729618));
		style11.blpd(StringTable.bvwc(-1061156450));
		PresetStyle11 = style11;
		ContentTypeHandler style12 = new ContentTypeHandler();
		style12.blov(StringTable.bvwc(-1060848842));
		style12.blox(StringTable.bvwc(-1060848667));
		style12.bloz(StringTable.bvwc(-1060680484));
		style12.blpb(StringTable.bvwc(-1060729618));
		style12.blpd(StringTable.bvwc(-1061156353));
		PresetStyle12 = style12;
		ContentTypeHandler style13 = new ContentTypeHandler();
		style13.blov(StringTable.bvwc(-1061156416));
		style13.blox(StringTable.bvwc(-1061156498));
		style13.bloz(StringTable.bvwc(-1060680867));
		style13.blpb(StringTable.bvwc(-1060729986));
		style13.blpd(StringTable.bvwc(-1061156167));
		PresetStyle13 = style13;
		ContentTypeHandler style14 = new ContentTypeHandler();
		style14.blov(StringTable.bvwc(-1061156196));
		style14.bloz(StringTable.bvwc(-1061145939));
		style14.blpb(StringTable.bvwc(-1061145187));
		PresetStyle14 = style14;
		ContentTypeHandler style15 = new ContentTypeHandler();
		style15.blov(StringTable.bvwc(-1061156129));
		style15.blox(StringTable.bvwc(-1061156241));
		style15.blpd(StringTable.bvwc(-1061156253));
		PresetStyle15 = style15;
		ContentTypeHandler style16 = new ContentTypeHandler();
		style16.blov(StringTable.bvwc(-1061156277));
		style16.blox(StringTable.bvwc(-1060918205));
		style16.blpd(StringTable.bvwc(-1061155941));
		PresetStyle16 = style16;
		ContentTypeHandler style17 = new ContentTypeHandler();
		style17.blov(StringTable.bvwc(-1060852928));
		style17.blox(StringTable.bvwc(-1060737192));
		style17.blpd(StringTable.bvwc(-1061155869));
		PresetStyle17 = style17;
		ContentTypeHandler style18 = new ContentTypeHandler();
		style18.blov(StringTable.bvwc(-1061137219));
		style18.blox(StringTable.bvwc(-1061155893));
		style18.blpd(StringTable.bvwc(-1061156093));
		style18.blpf(StringTable.bvwc(-1060852622));
		PresetStyle18 = style18;
		ContentTypeHandler style19 = new ContentTypeHandler();
		style19.blov(StringTable.bvwc(-1061137318));
		style19.blox(StringTable.bvwc(-1060927638));
		style19.blpd(StringTable.bvwc(-1061156000));
		style19.blpf(StringTable.bvwc(-1061155667));
		PresetStyle19 = style19;
		ContentTypeHandler style20 = new ContentTypeHandler();
		style20.blov(StringTable.bvwc(-1061137318));
		style20.blox(StringTable.bvwc(-1060923302));
		style20.blpd(StringTable.bvwc(-1061155680));
		style20.blpf(StringTable.bvwc(-1061155612));
		PresetStyle20 = style20;
		ContentTypeHandler style21 = new ContentTypeHandler();
		style21.blov(StringTable.bvwc(-1061155585));
		style21.blox(StringTable.bvwc(-1061155826));
		style21.blpd(StringTable.bvwc(-1061155821));
		style21.blpf(StringTable.bvwc(-1061155726));
		PresetStyle21 = style21;
		ContentTypeHandler style22 = new ContentTypeHandler();
		style22.blov(StringTable.bvwc(-1060849060));
		style22.blox(StringTable.bvwc(-1060849047));
		style22.blpd(StringTable.bvwc(-1061155776));
		style22.blpf(StringTable.bvwc(-1060852654));
		PresetStyle22 = style22;
	}
}

/// <summary>
/// Immutable set of six border lines plus layout and appearance flags. Changes go through the With
/// methods, which return this when nothing differs and a modified copy otherwise. The hash is
/// cached only after CacheHash has been called.
/// </summary>
internal sealed class CellBorder : IEquatable<CellBorder>
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border left = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border right = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border top = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border bottom = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border diagonalDown = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Border diagonalUp = Border.wqs;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private GridMetrics? kind;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private AlignmentKind alignment = AlignmentKind.tdh;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private VerticalAlignment2 fill;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private Brush4 effect;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private BackgroundType background = BackgroundType.zkv;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool visible = true;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool locked;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool wrapped;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool compact;
	/// <summary>
	/// Defaults to 1, while offset defaults to 0.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private double scale = 1;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private double offset;
	/// <summary>
	/// Set only through CacheHash. Once it is true, GetHashCode returns cachedHash without
	/// recomputing it.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool hashCached;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private int cachedHash;
	private CellBorder()
	{
	}
	/// <summary>
	/// Omitted trailing arguments default to not compact, scale 1 and offset 0.
	/// </summary>
	public CellBorder(Border leftBorder, Border rightBorder, Border topBorder, Border bottomBorder, Border diagonalDownBorder, Border diagonalUpBorder, GridMetrics? kindValue, AlignmentKind alignmentValue, VerticalAlignment2 fillValue, Brush4 effectValue, BackgroundType backgroundValue, bool isVisible, bool isLocked, bool isWrapped, bool isCompact = false, double scaleValue = 1, double offsetValue = 0)
	{
		left = leftBorder;
		right = rightBorder;
		top = topBorder;
		bottom = bottomBorder;
		diagonalDown = diagonalDownBorder;
		diagonalUp = diagonalUpBorder;
		kind = kindValue;
		alignment = alignmentValue;
		fill = fillValue;
		effect = effectValue;
		background = backgroundValue;
		visible = isVisible;
		locked = isLocked;
		wrapped = isWrapped;
		compact = isCompact;
		scale = scaleValue;
		offset = offsetValue;
	}
	/// <summary>
	/// Copies every state field except hashCached and cachedHash. A With method sets new fields on
	/// the copy after this runs, so a copied cache would be stale.
	/// </summary>
	private CellBorder(CellBorder source)
	{
		left = source.left;
		right = source.right;
		top = source.top;
		bottom = source.bottom;
		diagonalDown = source.diagonalDown;
		diagonalUp = source.diagonalUp;
		kind = source.kind;
		alignment = source.alignment;
		fill = source.fill;
		effect = source.effect;
		background = source.background;
		visible = source.visible;
		locked = source.locked;
		wrapped = source.wrapped;
		compact = source.compact;
		scale = source.scale;
		offset = source.offset;
	}
	/// <summary>
	/// Built by the private constructor, so it keeps only the field defaults: all six borders wqs,
	/// alignment tdh, background zkv, visible, scale 1, and all other fields at their type
	/// defaults.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly CellBorder Default = new CellBorder();
	public bool IsHashCached()
	{
		return hashCached;
	}
	private void SetHashCached(bool value)
	{
		hashCached = value;
	}
	/// <summary>
	/// Computes the hash while the flag is still false, so the stored value is freshly calculated;
	/// setting the flag first would store whatever cachedHash held.
	/// </summary>
	public static void CacheHash(CellBorder border)
	{
		border.cachedHash = border.GetHashCode();
		border.SetHashCached(true);
	}
	public GridMetrics? GetKind()
	{
		return kind;
	}
	public AlignmentKind GetAlignment()
	{
		return alignment;
	}
	public VerticalAlignment2 GetFill()
	{
		return fill;
	}
	public Brush4 GetEffect()
	{
		return effect;
	}
	public BackgroundType GetBackground()
	{
		return background;
	}
	public bool IsVisible()
	{
		return visible;
	}
	public bool IsLocked()
	{
		return locked;
	}
	public bool IsWrapped()
	{
		return wrapped;
	}
	public bool IsCompact()
	{
		return compact;
	}
	public double GetScale()
	{
		return scale;
	}
	public double GetOffset()
	{
		return offset;
	}
	/// <summary>
	/// Any BorderLine value outside the six listed throws NotSupportedException.
	/// </summary>
	public Border GetBorder(BorderLine line)
	{
		switch (line)
		{
			case BorderLine.Left: return left;
			case BorderLine.Right: return right;
			case BorderLine.Top: return top;
			case BorderLine.Bottom: return bottom;
			case BorderLine.DiagonalDown: return diagonalDown;
			case BorderLine.DiagonalUp: return diagonalUp;
			default: throw new NotSupportedException();
		}
	}
	/// <summary>
	/// Converts the side with SideValues.ToSide and uses the same lookup.
	/// </summary>
	public Border GetBorder(Side side)
	{
		return GetBorder(SideValues.ToSide(side));
	}
	/// <summary>
	/// Keeps the diagonals and all other fields from this instance. Returns the same instance when
	/// all four borders already match.
	/// </summary>
	public CellBorder WithBorders(Border leftBorder, Border rightBorder, Border topBorder, Border bottomBorder)
	{
		if (left.Equals(leftBorder) && right.Equals(rightBorder) && top.Equals(topBorder) && bottom.Equals(bottomBorder))
		{
			return this;
		}
		return new CellBorder(this)
		{
			left = leftBorder,
			right = rightBorder,
			top = topBorder,
			bottom = bottomBorder
		};
	}
	public CellBorder WithFill(VerticalAlignment2 fillValue)
	{
		if (fill == fillValue)
		{
			return this;
		}
		return new CellBorder(this) { fill = fillValue };
	}
	public CellBorder WithBackground(BackgroundType backgroundValue)
	{
		if (background.Equals(backgroundValue))
		{
			return this;
		}
		return new CellBorder(this) { background = backgroundValue };
	}
	/// <summary>
	/// Compares all 17 state fields and ignores the hash cache fields. Scale and offset are
	/// compared with ==, so 0.0 equals -0.0 but NaN never equals anything.
	/// </summary>
	public bool Equals(CellBorder other)
	{
		if (other != null && left.Equals(other.left) && right.Equals(other.right) && top.Equals(other.top) && bottom.Equals(other.bottom) && diagonalDown.Equals(other.diagonalDown) && diagonalUp.Equals(other.diagonalUp) && Nullable.Equals(kind, other.kind) && alignment.Equals(other.alignment) && fill == other.fill && effect == other.effect && background.Equals(other.background) && visible == other.visible && locked == other.locked && wrapped == other.wrapped && compact == other.compact && scale == other.scale)
		{
			return offset == other.offset;
		}
		return false;
	}
	public override bool Equals(object obj)
	{
		if (obj is CellBorder other)
		{
			return Equals(other);
		}
		return false;
	}
	/// <summary>
	/// Feeds every field that Equals compares to HashBuilder, with fill and effect passed as ints.
	/// </summary>
	public override int GetHashCode()
	{
		if (!IsHashCached())
		{
			var builder = default(HashBuilder);
			builder.bkvj(left.GetHashCode());
			builder.bkvj(right.GetHashCode());
			builder.bkvj(top.GetHashCode());
			builder.bkvj(bottom.GetHashCode());
			builder.bkvj(diagonalDown.GetHashCode());
			builder.bkvj(diagonalUp.GetHashCode());
			builder.bkvj(kind.GetHashCode());
			builder.bkvj(alignment.GetHashCode());
			builder.bkvj((int)fill);
			builder.bkvj((int)effect);
			builder.bkvj(background.GetHashCode());
			builder.bkvj(visible.GetHashCode());
			builder.bkvj(locked.GetHashCode());
			builder.bkvj(wrapped.GetHashCode());
			builder.bkvj(compact.GetHashCode());
			builder.bkvj(scale.GetHashCode());
			builder.bkvj(offset.GetHashCode());
			return (int)builder;
		}
		return cachedHash;
	}
}

internal sealed class PictureFillConverter2 : ConverterBase<PictureFillFormatData>
{
	public PictureFillConverter2(IEnumerable<IContentBox> items = null) : base(items)
	{
	}
	protected override PictureFillFormatData ConvertItem(IContentBox item)
	{
		// Only a PictureItem whose DataKey is a Stream is converted. The content type comes from
		// the brush's image format, and lvo then applies the picture's own settings to the new
		// fill. Every other item goes to the base conversion.
		if (item is PictureItem picture && picture.DataKey is Stream stream)
		{
			var fillData = new PictureFillFormatData()
			{
				PictureContent = new PictureContent(new Content(GetContentType(picture.GetBrush()), stream))
			};
			picture.lvo(fillData);
			return fillData;
		}
		return base.ConvertItem(item);
	}
	/// <summary>
	/// Returns a converter with no items.
	/// </summary>
	protected override ConverterBase<PictureFillFormatData> CloneEmpty()
	{
		return new PictureFillConverter2();
	}
	/// <summary>
	/// Maps each of the nine listed formats to its own content type string; any other format gets
	/// the default string.
	/// </summary>
	private static string GetContentType(ImageFormat3 format)
	{
		string contentType;
		switch (format)
		{
			case ImageFormat3.Jpeg: contentType = StringTable.bvwc(-1060740238); break;
			case ImageFormat3.Png: contentType = StringTable.bvwc(-1060734148); break;
			case ImageFormat3.Tiff: contentType = StringTable.bvwc(-1060736187); break;
			case ImageFormat3.Gif: contentType = StringTable.bvwc(-1060741049); break;
			case ImageFormat3.Emf: contentType = StringTable.bvwc(-1060852967); break;
			case ImageFormat3.Wmf: contentType = StringTable.bvwc(-1060852874); break;
			case ImageFormat3.Bmp: contentType = StringTable.bvwc(-1060737852); break;
			case ImageFormat3.Ico: contentType = StringTable.bvwc(-1060797074); break;
			case ImageFormat3.Svg: contentType = StringTable.bvwc(-1060882993); break;
			default: contentType = StringTable.bvwc(-1060797182); break;
		}
		return contentType;
	}
}

internal sealed class TypedEntry : OperandBase
{
	/// <summary>
	/// When alternateFlags is null the primary flags are reused. Note that the base takes the flags
	/// before the version.
	/// </summary>
	public TypedEntry(PdfObjectType type, int version, ReferenceFlags flags = ReferenceFlags.Required, ReferenceFlags? alternateFlags = null) : base(type, flags, alternateFlags ?? flags, version)
	{
	}
}

/// <summary>
/// Builds the allocation tables of a compound file from the sector entry list kuc. Build sizes the
/// FAT and DIFAT, reserves DIFAT sectors, writes the first 109 FAT sector numbers to the header and
/// the rest to DIFAT sectors, then marks the FAT sectors and writes the whole entry list.
/// </summary>
internal sealed class CompoundFileFatWriter : FileAllocationBase
{
	internal CompoundFileFatWriter(RenderContext context) : base(context)
	{
	}
	private List<uint> fatSectors = new List<uint>();
	private uint fatSectorCount = 0;
	private uint difatSectorCount = 0;
	private uint firstSector = 0;
	internal uint GetFatSectorCount()
	{
		return fatSectorCount;
	}
	internal uint GetDifatSectorCount()
	{
		return difatSectorCount;
	}
	/// <summary>
	/// Returns the first sector reserved by AllocateDifatSectors, or the end-of-chain marker when
	/// none was reserved.
	/// </summary>
	internal uint GetFirstFatSector()
	{
		return firstSector;
	}
	/// <summary>
	/// Reserves count consecutive sectors from kud, marking each with uint.MaxValue - 3, which is
	/// the DIFAT sector marker in the compound file format. Returns the first reserved sector, or
	/// uint.MaxValue - 1 (end of chain) when count is 0.
	/// </summary>
	private uint AllocateDifatSectors(uint count)
	{
		if (count == 0)
		{
			return uint.MaxValue - 1;
		}
		var first = kud;
		for (var index = 0; index < count; index++)
		{
			kud++;
			kuc.Add(uint.MaxValue - 3);
		}
		return first;
	}
	private void WriteDifat(uint firstFatSector)
	{
		// FAT sectors are numbered consecutively from firstFatSector.
		for (uint index = 0; index < fatSectorCount; index++)
		{
			fatSectors.Add(firstFatSector + index);
		}
		// Fills the 109 header slots, padding unused ones with uint.MaxValue, the free-sector
		// value.
		for (int headerIndex = 0; headerIndex < 109; headerIndex++)
		{
			if (headerIndex < fatSectors.Count)
			{
				kue.kvn().aooj(fatSectors[headerIndex]);
			}
			else
			{
				kue.kvn().aooj(uint.MaxValue);
			}
		}
		if (fatSectors.Count <= 109)
		{
			return;
		}
		var difatEntries = new List<uint>();
		for (var index = 0; index < fatSectors.Count - 109; index++)
		{
			difatEntries.Add(fatSectors[index + 109]);
		}
		uint nextDifatSector = firstSector + 1;
		int paddedCount;
		// bvsk() is used as the byte size of a sector, so with 512-byte sectors each DIFAT sector
		// holds 128 four-byte entries.
		int entriesPerSector = kue.kvn().bvsk() / 4;
		// Puts the next DIFAT sector number in the last slot of each full sector. With 128 entries
		// per sector and 200 overflow entries, one link is inserted at index 127 and the loop
		// stops at 256.
		for (int position = entriesPerSector; difatEntries.Count >= position; position += entriesPerSector)
		{
			difatEntries.Insert(position - 1, nextDifatSector);
			nextDifatSector++;
		}
		// Pads with free entries up to a whole sector, then replaces the final entry with end of
		// chain. In the example, 201 entries become 256, and entry 255 closes the chain.
		for (paddedCount = difatEntries.Count; paddedCount % (kue.kvn().bvsk() / 4) != 0; paddedCount++)
		{
			difatEntries.Add(uint.MaxValue);
		}
		difatEntries.RemoveAt(difatEntries.Count - 1);
		difatEntries.Add(uint.MaxValue - 1);
		List<byte> bytes = kue.kvs().askq(difatEntries);
		// Padding should make the byte count a whole number of sectors; any other count throws
		// InvalidSectorException.
		if (bytes.Count % kue.kvn().bvsk() != 0)
		{
			throw new InvalidSectorException();
		}
		kue.kvq().bktn(bytes.ToArray(), kue.kvn().bvsk(), uint.MaxValue);
	}
	internal override void Build()
	{
		difatSectorCount = 0;
		uint previousDifatCount;
		do
		{
			previousDifatCount = difatSectorCount;
			// Repeats until the DIFAT count stops changing, because DIFAT sectors add to the FAT
			// sector count. Each DIFAT sector holds one fewer entry than fits, since its last slot
			// links to the next sector. With 512-byte sectors and 20000 entries: 157 FAT sectors
			// and 1 DIFAT sector, then 158 and 1, which is stable.
			fatSectorCount = (uint)Math.Ceiling((double)(kuc.Count * 4) / kue.kvn().bvsk()) + difatSectorCount;
			difatSectorCount = (fatSectorCount <= 109) ? 0 : (uint)Math.Ceiling((fatSectorCount - 109) / (double)(kue.kvn().bvsk() / 4 - 1));
		} while (previousDifatCount != difatSectorCount);
		firstSector = AllocateDifatSectors(difatSectorCount);
		// kud now points past the reserved DIFAT sectors, so the FAT sectors are numbered from
		// there.
		WriteDifat(kud);
		for (var index = 0; index < fatSectorCount; index++)
		{
			// Marks each FAT sector with uint.MaxValue - 2, the FAT sector marker, before the
			// whole list is written out.
			kuc.Add(uint.MaxValue - 2);
		}
		kue.kvq().bktn(kue.kvs().askq(kuc).ToArray(), kue.kvn().bvsk(), uint.MaxValue);
	}
}

internal sealed class ResourceBytesLoader : DecoderBase
{
	private ResourceBytesLoader()
	{
	}
	public static readonly ResourceBytesLoader Instance = new ResourceBytesLoader();
	/// <summary>
	/// Only the two accepted schemes are fetched, via HttpRequestHelper with the final flag set to
	/// true. Any other scheme throws InvalidOperationException naming the scheme and the URI,
	/// formatted with the invariant culture.
	/// </summary>
	public byte[] DecodeBytes(string uri)
	{
		string scheme = HttpRequestHelper.GetUriScheme(uri);
		if (scheme == StringTable.bvwc(-1060773288) || scheme == StringTable.bvwc(-1060773293))
		{
			return HttpRequestHelper.SendHttpRequest(uri, StringTable.bvwc(-1060773029), null, null, null, null, null, null, null, null, true);
		}
		throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1060772691), scheme, uri));
	}
}
