/*
 * Small part records on vj or UIntKeyRecord, each with a copy constructor and value equality over
 * its own members plus the base's, alongside a decoder that expands 4-bit samples into pixels, a
 * host that wires two handlers to itself, a label holder, an empty generic base and a metafile
 * header. The records share one equality scheme: both operators and every Equals overload end in
 * the strongly typed Equals, and GetHashCode folds the same members in the same order, so all
 * three must change together.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed partial class SpanRecord : vj
{
	/// <summary>
	/// Parameters map by position: range to Anchor, filterColumns to Min, sortState to Max2.
	/// </summary>
	private SpanRecord(ObjectContext parent, uint partIndex, Label range, Anchor filterColumns, Anchor sortState) : base(parent, partIndex)
	{
		Anchor = range;
		Min = filterColumns;
		Max2 = sortState;
	}

	protected SpanRecord(SpanRecord source) : base(source)
	{
		Anchor = source.Anchor;
		Min = source.Min;
		Max2 = source.Max2;
	}

	public override string ToString()
	{
		StringBuilder str = new StringBuilder(ChunkNames.apnt(-1745423500));
		str.Append(ChunkNames.apnt(-1745421379));
		if (__n293102afffbdc675c3b9acef(str)) str.Append(' ');
		str.Append('}');
		return str.ToString();
	}

	public static bool operator ==(SpanRecord left, SpanRecord right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

	public static bool operator !=(SpanRecord left, SpanRecord right) => !(left == right);

	public override int GetHashCode() => ((base.GetHashCode() * -1521134295 + EqualityComparer<Label>.Default.GetHashCode(Anchor)) * -1521134295 + EqualityComparer<Anchor>.Default.GetHashCode(Min)) * -1521134295 + EqualityComparer<Anchor>.Default.GetHashCode(Max2);

	public override bool Equals(object obj) => Equals(obj as SpanRecord);

	public sealed override bool Equals(vj other) => Equals((object)other);

	public bool Equals(SpanRecord other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<Label>.Default.Equals(Anchor, other.Anchor) && EqualityComparer<Anchor>.Default.Equals(Min, other.Min) && EqualityComparer<Anchor>.Default.Equals(Max2, other.Max2);
}

internal sealed class Nibble4Decoder<T0> : PixelDecoder<T0> where T0 : unmanaged, IPixel<T0>
{
	public Nibble4Decoder()
	{
	}

	public override void Decode(ReadOnlySpan<byte> byteSpan, PixelBuffer<T0> texture, int left, int top, int width, int height)
	{
		int num;
		int num2;
		int num3;
		T0 vector;
		vector = default;
		num3 = 0;
		ity vector2;
		// An odd width leaves the last byte of each row half used.
		bool flag = (width & 1) == 1;
		vector2 = default;
		for (num = top; num < top + height; num++)
		{
			num2 = left;
			// Pairs are written while at least two pixels remain: width 5 writes columns left to
			// left + 3 here and leaves left + 4 for the odd step; width 1 skips this loop
			// entirely.
			while (num2 < left + width - 1)
			{
				byte num4 = byteSpan[num3++];
				// Multiplying a nibble by 17 spreads 0..15 over 0..255, so 0xF gives 255 and 0x8
				// gives 136; the high nibble is the left pixel of each pair.
				byte b = (byte)((((num4 & 0xF0) >> 4) * 17) % 256);
				// vector2 and vector are reused for every pixel; storing vector into texture
				// copies the struct, so earlier pixels keep their values.
				vector2.__n89f2a66fcbc89553d87d761d(b);
				vector.__n71759da11697c04eb2c92b76(vector2);
				texture[num2++, num] = vector;
				byte b2 = (byte)(((num4 & 0xF) * 17) % 256);
				vector2.__n89f2a66fcbc89553d87d761d(b2);
				vector.__n71759da11697c04eb2c92b76(vector2);
				texture[num2++, num] = vector;
			}
			if (flag)
			{
				// Only the high nibble of the last byte is used, so each row takes (width + 1) / 2
				// bytes and the next row starts on a fresh byte: width 5 uses 3 bytes per row.
				byte num5 = (byte)(((byteSpan[num3++] & 0xF0) >> 4) * 17 % 256);
				vector2.__n89f2a66fcbc89553d87d761d(num5);
				vector.__n71759da11697c04eb2c92b76(vector2);
				texture[left + width - 1, num] = vector;
			}
		}
	}
}

internal partial class ColorRecord : UIntKeyRecord
{
	/// <summary>
	/// formatIndex goes to UIntKeyRecord; only Pen is kept here.
	/// </summary>
	public ColorRecord(ObjectContext parent, uint partIndex, uint formatIndex, ccf value) : base(parent, partIndex, formatIndex)
	{
		Pen = value;
	}

	protected ColorRecord(ColorRecord source) : base(source)
	{
		Pen = source.Pen;
	}

	public override string ToString()
	{
		StringBuilder str = new StringBuilder(ChunkNames.apnt(-1745421173));
		str.Append(ChunkNames.apnt(-1745421379));
		if (__n293102afffbdc675c3b9acef(str)) str.Append(' ');
		str.Append('}');
		return str.ToString();
	}

	public static bool operator ==(ColorRecord left, ColorRecord right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

	public static bool operator !=(ColorRecord left, ColorRecord right) => !(left == right);

	public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<ccf>.Default.GetHashCode(Pen);

	public override bool Equals(object obj) => Equals(obj as ColorRecord);

	/// <summary>
	/// Calls through UIntKeyRecord are rerouted via Equals(object); Equals(ColorRecord) is virtual
	/// and the class is not sealed, so a derived record can extend the comparison.
	/// </summary>
	public sealed override bool Equals(UIntKeyRecord other) => Equals((object)other);

	public virtual bool Equals(ColorRecord other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<ccf>.Default.Equals(Pen, other.Pen);
}

internal sealed partial class HandleRecord : vj
{
	/// <summary>
	/// mapInfo is stored as Clip.
	/// </summary>
	private HandleRecord(ObjectContext parent, uint partIndex, StyleKey mapInfo) : base(parent, partIndex)
	{
		Clip = mapInfo;
	}

	protected HandleRecord(HandleRecord source) : base(source)
	{
		Clip = source.Clip;
	}

	public override string ToString()
	{
		StringBuilder str = new StringBuilder(ChunkNames.apnt(-1745434498));
		str.Append(ChunkNames.apnt(-1745421379));
		if (__n293102afffbdc675c3b9acef(str)) str.Append(' ');
		str.Append('}');
		return str.ToString();
	}

	public static bool operator ==(HandleRecord left, HandleRecord right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

	public static bool operator !=(HandleRecord left, HandleRecord right) => !(left == right);

	public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<StyleKey>.Default.GetHashCode(Clip);

	public override bool Equals(object obj) => Equals(obj as HandleRecord);

	public sealed override bool Equals(vj other) => Equals((object)other);

	public bool Equals(HandleRecord other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<StyleKey>.Default.Equals(Clip, other.Clip);
}

internal sealed partial class ContextHost : cls, xs, bty
{
	public ContextHost()
	{
		// The handler receives this host before this constructor assigns SecondaryHandler.
		PrimaryHandler = new ixu(this);
		SecondaryHandler = new aae(this);
	}
}

internal sealed partial class LabelHolder : OptionsBase
{
	public LabelHolder(string fileName)
	{
		Label = fileName;
	}
}

internal abstract class ChunkSourceBase<T0> where T0 : unmanaged, IPixel<T0>
{
	/// <summary>
	/// Protected, so only derived classes can construct it.
	/// </summary>
	protected ChunkSourceBase()
	{
	}
}

internal partial class MetafileHeader : vj
{
	/// <summary>
	/// partIndex comes before parent here, the reverse of the base call. Signature and MetaFormat
	/// are fixed constants whatever the arguments; the other arguments go in order to the bw
	/// setters and bitmapFileName to dghy.
	/// </summary>
	protected MetafileHeader(uint partIndex, ObjectContext parent, Label runPlusText, Label vector8, hfp cell, uint dataBytes, uint level, ushort streamVersion, uint flags, uint controlId, uint expression, StyleKey drawAspect, StyleKey clipMetaGeometry, string bitmapFileName) : base(parent, partIndex)
	{
		Signature = jlx.ENHMETA_SIGNATURE;
		MetaFormat = hfp.META_FORMAT_ENHANCED;
		bwlt(runPlusText);
		bwlv(vector8);
		bwlz(cell);
		bwmb(dataBytes);
		bwmd(level);
		bwmf(streamVersion);
		bwmh(flags);
		bwmj(controlId);
		bwml(expression);
		bwmn(drawAspect);
		bwmp(clipMetaGeometry);
		dghy = bitmapFileName;
	}

	/// <summary>
	/// Copies the same thirteen members that GetHashCode and Equals use; equality never looks at
	/// dghy.
	/// </summary>
	protected MetafileHeader(MetafileHeader source) : base(source)
	{
		Bounds = source.Bounds;
		Frame = source.Frame;
		Signature = source.Signature;
		MetaFormat = source.MetaFormat;
		Bytes = source.Bytes;
		Records = source.Records;
		Handles = source.Handles;
		DeviceWidth = source.DeviceWidth;
		DeviceHeight = source.DeviceHeight;
		Reserved = source.Reserved;
		Palette = source.Palette;
		Description = source.Description;
		Comment = source.Comment;
	}

	public override string ToString()
	{
		StringBuilder str = new StringBuilder(ChunkNames.apnt(-1745420658));
		str.Append(ChunkNames.apnt(-1745421379));
		if (__n293102afffbdc675c3b9acef(str)) str.Append(' ');
		str.Append('}');
		return str.ToString();
	}

	public static bool operator ==(MetafileHeader left, MetafileHeader right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

	public static bool operator !=(MetafileHeader left, MetafileHeader right) => !(left == right);

	public override int GetHashCode() => ((((((((((((base.GetHashCode() * -1521134295 + EqualityComparer<Label>.Default.GetHashCode(Bounds)) * -1521134295 + EqualityComparer<Label>.Default.GetHashCode(Frame)) * -1521134295 + EqualityComparer<jlx>.Default.GetHashCode(Signature)) * -1521134295 + EqualityComparer<hfp>.Default.GetHashCode(MetaFormat)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Bytes)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Records)) * -1521134295 + EqualityComparer<ushort>.Default.GetHashCode(Handles)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(DeviceWidth)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(DeviceHeight)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Reserved)) * -1521134295 + EqualityComparer<StyleKey>.Default.GetHashCode(Palette)) * -1521134295 + EqualityComparer<StyleKey>.Default.GetHashCode(Description)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Comment);

	public override bool Equals(object obj) => Equals(obj as MetafileHeader);

	public sealed override bool Equals(vj other) => Equals((object)other);

	/// <summary>
	/// Virtual, so a subclass of this non-sealed header can add members to the comparison.
	/// </summary>
	public virtual bool Equals(MetafileHeader other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<Label>.Default.Equals(Bounds, other.Bounds) && EqualityComparer<Label>.Default.Equals(Frame, other.Frame) && EqualityComparer<jlx>.Default.Equals(Signature, other.Signature) && EqualityComparer<hfp>.Default.Equals(MetaFormat, other.MetaFormat) && EqualityComparer<uint>.Default.Equals(Bytes, other.Bytes) && EqualityComparer<uint>.Default.Equals(Records, other.Records) && EqualityComparer<ushort>.Default.Equals(Handles, other.Handles) && EqualityComparer<uint>.Default.Equals(DeviceWidth, other.DeviceWidth) && EqualityComparer<uint>.Default.Equals(DeviceHeight, other.DeviceHeight) && EqualityComparer<uint>.Default.Equals(Reserved, other.Reserved) && EqualityComparer<StyleKey>.Default.Equals(Palette, other.Palette) && EqualityComparer<StyleKey>.Default.Equals(Description, other.Description) && EqualityComparer<string>.Default.Equals(Comment, other.Comment);
}
