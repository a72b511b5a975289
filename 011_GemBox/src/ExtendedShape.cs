/// <summary>
/// Metafile record of kind EMR_COMMENT_MULTIFORMATS that adds no fields of its own; copying,
/// equality and hashing all defer to MetaRecord, so two instances are equal when they are the same
/// object or their base parts compare equal. ToString wraps the helper's member text in a resource
/// prefix and a closing brace.
/// </summary>
internal sealed class ExtendedShape : MetaRecord, IShape {
	public ExtendedShape(GraphicsContext context, uint type, uint size) : base(context, type, size, eds.EMR_COMMENT_MULTIFORMATS) {
	}

	protected ExtendedShape(ExtendedShape original) : base((MetaRecord)original) {
	}

	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.trt(119524920));
		builder.Append(ResourceStrings.trt(119523851));
		if (__n8bdc16a662ac87c183b19898(builder)) {
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	public static bool operator !=(ExtendedShape left, ExtendedShape right) {
		return !(left == right);
	}

	public static bool operator ==(ExtendedShape left, ExtendedShape right) {
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode() {
		return base.GetHashCode();
	}

	public override bool Equals(object obj) {
		return Equals(obj as ExtendedShape);
	}

	/// <summary>
	/// Sends base-typed comparisons through Equals(object) to the ExtendedShape overload.
	/// </summary>
	public sealed override bool Equals(MetaRecord other) {
		return ((object)this).Equals((object)other);
	}

	public bool Equals(ExtendedShape other) {
		return (object)this == (object)other || base.Equals((MetaRecord)other);
	}
}
