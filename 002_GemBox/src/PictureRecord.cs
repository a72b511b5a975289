/// <summary>
/// Holds a drawing element that adds an ordinal, an hba kind and two FloatQuad values to the base
/// kind, code and sizes, with value semantics: equality, hashing, copying and deconstruction cover
/// the base state plus these four fields. Create builds one from a rectangle, the rendering method
/// draws a RenderRequest into the end rectangle, and the stream method writes the four fields in a
/// fixed order.
/// </summary>
internal sealed class PictureRecord : DrawingElement, System.IEquatable<PictureRecord>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint ordinal;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly hba pictureKind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FloatQuad start;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FloatQuad end;

	public PictureRecord(ElementKind kind, ushort code, uint totalSize, uint headerSize, uint ordinal, hba pictureKind, FloatQuad start, FloatQuad end)
		: base(kind, code, totalSize, headerSize)
	{
		this.ordinal = ordinal;
		this.pictureKind = pictureKind;
		this.start = start;
		this.end = end;
	}

	protected PictureRecord(PictureRecord other)
		: base((DrawingElement)other)
	{
		ordinal = other.ordinal;
		pictureKind = other.pictureKind;
		start = other.start;
		end = other.end;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type EqualityContract()
		=> typeof(PictureRecord);

	public uint GetOrdinal() => ordinal;

	public hba GetKind() => pictureKind;

	public FloatQuad GetStart() => start;

	public FloatQuad GetEnd() => end;

	/// <summary>
	/// Both FloatQuad values come from the same rectangle, the ordinal is 0 and the kind is Pixel;
	/// the total size is the 52-byte header plus 12, so 64.
	/// </summary>
	public static PictureRecord Create(PreciseRect rect, byte code)
	{
		ushort c = code;
		uint headerSize = 52u;
		return new PictureRecord((ElementKind)(ushort)16411, c, headerSize + 12u, headerSize, 0u, hba.Pixel, (FloatQuad)rect, (FloatQuad)rect);
	}

	/// <summary>
	/// Registers the low byte of aoee(), the value Deconstruct reports as the code, before the tag
	/// check, so the resource is added even when the state carries no RenderRequest and nothing is
	/// drawn.
	/// </summary>
	public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
	{
		state.AddResource(aoee() & 255u);

		if (!(state.Tag is RenderRequest request))
			return;

		state.GetTarget().DrawImage(request, (PreciseRect)GetEnd());
	}

	/// <summary>
	/// Field order here is the serialized layout: the ordinal as a UInt32, then the kind, start and
	/// end; reordering changes the bytes produced.
	/// </summary>
	protected override void __nbed1cf21110f12aea916a81a(System.IO.Stream stream)
	{
		StreamExtensions5.WriteUInt32(stream, GetOrdinal());
		StreamExtensions5.mpl<hba>(stream, GetKind());
		GetStart().Write(stream);
		GetEnd().Write(stream);
	}

	public override System.String ToString()
	{
		var sb = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898431044));
		sb.Append(ResourceStrings.ResolveString(1898437097));
		// AppendFields here always returns true, so a space always precedes the closing brace.
		if (AppendFields(sb))
			sb.Append(' ');
		sb.Append('}');
		return sb.ToString();
	}

	protected override System.Boolean AppendFields(System.Text.StringBuilder sb)
	{
		// A separator is added only when the base appended something, so the first field of this
		// type is never preceded by one.
		if (base.AppendFields(sb))
			sb.Append(ResourceStrings.ResolveString(1898437567));

		sb.Append(ResourceStrings.ResolveString(1898431092));
		sb.Append(GetOrdinal());
		sb.Append(ResourceStrings.ResolveString(1898431135));
		sb.Append(GetKind());
		sb.Append(ResourceStrings.ResolveString(1898431114));
		sb.Append(GetStart());
		sb.Append(ResourceStrings.ResolveString(1898431157));
		sb.Append(GetEnd());
		return true;
	}

	public static System.Boolean operator !=(PictureRecord left, PictureRecord right)
		=> !(left == right);

	/// <summary>
	/// Reference equality also covers both sides being null; a null left with a non-null right is
	/// false without calling Equals.
	/// </summary>
	public static System.Boolean operator ==(PictureRecord left, PictureRecord right)
		=> ReferenceEquals(left, right) || (object)left != null && left.Equals(right);

	public override System.Int32 GetHashCode()
	{
		unchecked
		{
			var hashCode1 = base.GetHashCode();
			// Each field folds into the running hash by multiplying by a fixed constant and
			// adding, in unchecked arithmetic so overflow wraps instead of throwing.
			hashCode1 = (hashCode1 * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(ordinal);
			hashCode1 = (hashCode1 * -1521134295) + System.Collections.Generic.EqualityComparer<hba>.Default.GetHashCode(pictureKind);
			hashCode1 = (hashCode1 * -1521134295) + System.Collections.Generic.EqualityComparer<FloatQuad>.Default.GetHashCode(start);
			hashCode1 = (hashCode1 * -1521134295) + System.Collections.Generic.EqualityComparer<FloatQuad>.Default.GetHashCode(end);
			return hashCode1;
		}
	}

	public override System.Boolean Equals(System.Object obj)
		=> Equals(obj as PictureRecord);

	/// <summary>
	/// Routes through Equals(object), whose as-cast turns any DrawingElement that is not a
	/// PictureRecord into null before the typed comparison.
	/// </summary>
	public sealed override System.Boolean Equals(DrawingElement other)
		=> Equals((System.Object)other);

	public System.Boolean Equals(PictureRecord other)
		=> ReferenceEquals(this, other) || base.Equals((DrawingElement)other)
			&& System.Collections.Generic.EqualityComparer<uint>.Default.Equals(ordinal, other.ordinal)
			&& System.Collections.Generic.EqualityComparer<hba>.Default.Equals(pictureKind, other.pictureKind)
			&& System.Collections.Generic.EqualityComparer<FloatQuad>.Default.Equals(start, other.start)
			&& System.Collections.Generic.EqualityComparer<FloatQuad>.Default.Equals(end, other.end);

	public override PictureRecord Clone()
		=> new PictureRecord(this);

	public void Deconstruct(
		out ElementKind kind,
		out System.UInt16 code,
		out System.UInt32 totalSize,
		out System.UInt32 headerSize,
		out System.UInt32 ordinal,
		out hba pictureKind,
		out FloatQuad start,
		out FloatQuad end)
	{
		kind = aoed();
		code = aoee();
		totalSize = aoeg();
		headerSize = aoei();
		ordinal = GetOrdinal();
		pictureKind = GetKind();
		start = GetStart();
		end = GetEnd();
	}
}
