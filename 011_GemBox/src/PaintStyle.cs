internal sealed partial class PaintStyle : DrawableBase {
	/// <summary>
	/// Used only for construction inside this class; base takes context and type, and the paint and
	/// outline go to bomg and bomh.
	/// </summary>
	private PaintStyle(GraphicsContext context, uint type, Paint paint, OutlineStyle outline)
		: base(context, type) {
		bomg = paint;
		bomh = outline;
	}

	/// <summary>
	/// Copy constructor that copies both fields after the base part.
	/// </summary>
	protected PaintStyle(PaintStyle original)
		: base((DrawableBase)original) {
		bomg = original.bomg;
		bomh = original.bomh;
	}

	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.trt(119535996));
		builder.Append(ResourceStrings.trt(119523851));
		// The space before the brace is added only when the helper returns true.
		if (__n8bdc16a662ac87c183b19898(builder)) {
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	public static bool operator !=(PaintStyle left, PaintStyle right) {
		return !(left == right);
	}

	public static bool operator ==(PaintStyle left, PaintStyle right) {
		// The reference check handles both-null and same-instance; a null left with a non-null
		// right is unequal, and otherwise the typed Equals decides.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode() {
		// Hashes the base, then bomg, then bomh with the same multiply-and-add, covering each
		// field Equals compares.
		return ((base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<Paint>.Default.GetHashCode(bomg)) * -1521134295) + System.Collections.Generic.EqualityComparer<OutlineStyle>.Default.GetHashCode(bomh);
	}

	public override bool Equals(object obj) {
		return Equals(obj as PaintStyle);
	}

	public sealed override bool Equals(DrawableBase other) {
		return ((object)this).Equals((object)other);
	}

	public bool Equals(PaintStyle other) {
		return (object)this == (object)other || (base.Equals((DrawableBase)other) && System.Collections.Generic.EqualityComparer<Paint>.Default.Equals(bomg, other.bomg) && System.Collections.Generic.EqualityComparer<OutlineStyle>.Default.Equals(bomh, other.bomh));
	}
}
