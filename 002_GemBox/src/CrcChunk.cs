/// <summary>
/// Extends DrawingElement with a 32-bit checksum, which ReadFrom takes as the next UInt32 of the
/// stream after the caller supplies kind, type, offset and length. Equality and hashing combine the
/// base comparison with the checksum, and Equals(DrawingElement) routes through Equals(object) so
/// typed comparisons end in Equals(CrcChunk). Clone copies through the protected copy constructor.
/// The render-state override adds the checksum and the low byte of the value Deconstruct reports as
/// type, then flushes. AppendFields always returns true, so ToString always puts a space before the
/// closing brace.
/// </summary>
internal sealed class CrcChunk : DrawingElement,
	System.IEquatable<CrcChunk>
{
	public CrcChunk(ElementKind kind, ushort type, uint offset, uint length, uint checksum)
		: base(kind, type, offset, length)
	{
		crc = checksum;
	}

	protected CrcChunk(CrcChunk original)
		: base((DrawingElement)original)
	{
		crc = original.crc;
	}

	[System.Diagnostics.DebuggerBrowsable(
		System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint crc;

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type ImplementationType() =>
		typeof(CrcChunk);

	public uint GetCrc() =>
		crc;

	public static CrcChunk ReadFrom(
		System.IO.Stream stream,
		ElementKind kind,
		ushort type,
		uint offset,
		uint length)
	{
		uint checksum = StreamExtensions5.ReadUInt32(stream);
		return new CrcChunk(kind, type, offset, length, checksum);
	}

	public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
	{
		state.AddResource(GetCrc());
		state.AddResource(aoee() & 255u);
		state.Flush();
	}

	public override string ToString()
	{
		var builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898431225));

		builder.Append(ResourceStrings.ResolveString(1898437097));

		if (AppendFields(builder))
		{
			builder.Append(' ');
		}

		builder.Append('}');

		return builder.ToString();
	}

	protected override bool AppendFields(
		System.Text.StringBuilder builder)
	{
		if (base.AppendFields(builder))
		{
			builder.Append(ResourceStrings.ResolveString(1898437567));
		}

		builder.Append(ResourceStrings.ResolveString(1898431208));
		builder.Append(GetCrc().ToString());

		return true;
	}

	public static bool operator !=(CrcChunk left, CrcChunk right) =>
		!(left == right);

	public static bool operator ==(
		CrcChunk left,
		CrcChunk right) =>
			ReferenceEquals(left, right) || (!(left is null) && left.Equals(right));

	public override int GetHashCode() =>
		(base.GetHashCode() * -1521134295) +
		System.Collections.Generic.EqualityComparer<uint>.Default.
		GetHashCode(crc);

	public override bool Equals(object obj) =>
		Equals(obj as CrcChunk);

	public sealed override bool Equals(DrawingElement other)
	{
		return Equals((object)other);
	}

	public bool Equals(CrcChunk other) =>
		ReferenceEquals(this, other) ||
		(base.Equals((DrawingElement)other) && System.Collections.Generic.EqualityComparer<
			uint>.Default.Equals(crc, other.crc));

	public override CrcChunk Clone() =>
		new CrcChunk(this);

	public void Deconstruct(
		out ElementKind kind,
		out ushort type,
		out uint offset,
		out uint length,
		out uint checksum)
	{
		kind = aoed();
		type = aoee();
		offset = aoeg();
		length = aoei();
		checksum = GetCrc();
	}
}
