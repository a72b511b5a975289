/*
 * Holds eight values for a vj part with value semantics: a copy constructor, equality operators,
 * Equals overloads and a hash that all cover the same eight members on top of the base part's own
 * equality. Every equality entry point ends in Equals(ExtentRecord), so adding or removing a
 * member means editing both constructors, GetHashCode and Equals together.
 */
using System.Collections.Generic;
using System.Text;

internal sealed partial class ExtentRecord : vj
{
	/// <summary>
	/// Private, so only code inside ExtentRecord can create instances; parameters map by position,
	/// viewLinkCapacity to Width through profile2 to Data, whatever their names suggest.
	/// </summary>
	private ExtentRecord(ObjectContext parent, uint partIndex, uint viewLinkCapacity, uint chartSheetViewCapacity, uint worksheetViewCapacity, uint resolutionViewCapacity, uint resultViewCapacity, cnl contentType, IReadOnlyList<byte> profile1, IReadOnlyList<byte> profile2) : base(parent, partIndex)
	{
		Width = viewLinkCapacity;
		Height = chartSheetViewCapacity;
		Stride = worksheetViewCapacity;
		Depth = resolutionViewCapacity;
		Flags = resultViewCapacity;
		Format = contentType;
		Palette = profile1;
		Data = profile2;
	}

	/// <summary>
	/// Palette and Data are copied as references, so the copy and the source share the same byte
	/// lists.
	/// </summary>
	protected ExtentRecord(ExtentRecord source) : base(source)
	{
		Width = source.Width;
		Height = source.Height;
		Stride = source.Stride;
		Depth = source.Depth;
		Flags = source.Flags;
		Format = source.Format;
		Palette = source.Palette;
		Data = source.Data;
	}

	public override string ToString()
	{
		StringBuilder str = new StringBuilder(ChunkNames.apnt(-1745433769));
		str.Append(ChunkNames.apnt(-1745421379));
		if (__n293102afffbdc675c3b9acef(str)) str.Append(' ');
		str.Append('}');
		return str.ToString();
	}

	public static bool operator ==(ExtentRecord left, ExtentRecord right) => ReferenceEquals(left, right) || !(left is null) && left.Equals(right);

	public static bool operator !=(ExtentRecord left, ExtentRecord right) => !(left == right);

	/// <summary>
	/// Each step multiplies the running hash by the same constant and adds the next member's hash,
	/// so member order changes the result; the two lists hash through their own GetHashCode via the
	/// default comparer.
	/// </summary>
	public override int GetHashCode() => (((((((base.GetHashCode() * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Width)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Height)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Stride)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Depth)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(Flags)) * -1521134295 + EqualityComparer<cnl>.Default.GetHashCode(Format)) * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(Palette)) * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(Data);

	public override bool Equals(object obj) => Equals(obj as ExtentRecord);

	/// <summary>
	/// Calls through the base type are rerouted through Equals(object), whose 'as' cast yields null
	/// for anything that is not an ExtentRecord.
	/// </summary>
	public sealed override bool Equals(vj other) => Equals((object)other);

	public bool Equals(ExtentRecord other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<uint>.Default.Equals(Width, other.Width) && EqualityComparer<uint>.Default.Equals(Height, other.Height) && EqualityComparer<uint>.Default.Equals(Stride, other.Stride) && EqualityComparer<uint>.Default.Equals(Depth, other.Depth) && EqualityComparer<uint>.Default.Equals(Flags, other.Flags) && EqualityComparer<cnl>.Default.Equals(Format, other.Format) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(Palette, other.Palette) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(Data, other.Data);
}
