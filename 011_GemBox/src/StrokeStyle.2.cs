internal sealed partial class StrokeStyle : DrawableBase {
	/// <summary>
	/// Used only for construction inside this class; base takes context and type, and colour,
	/// style, width and miter limit go to bnyj through bnym in that order.
	/// </summary>
	private StrokeStyle(GraphicsContext context, uint type, BrushColor color, uint style, float width, float miterLimit)
		: base(context, type) {
		bnyj = color;
		bnyk = style;
		bnyl = width;
		bnym = miterLimit;
	}

	/// <summary>
	/// Copy constructor that copies all four fields after the base part.
	/// </summary>
	protected StrokeStyle(StrokeStyle original)
		: base((DrawableBase)original) {
		bnyj = original.bnyj;
		bnyk = original.bnyk;
		bnyl = original.bnyl;
		bnym = original.bnym;
	}

	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.trt(119524713));
		builder.Append(ResourceStrings.trt(119523851));
		// A space precedes the closing brace only when the helper reports it wrote members.
		if (__n8bdc16a662ac87c183b19898(builder)) {
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	public static bool operator !=(StrokeStyle left, StrokeStyle right) {
		return !(left == right);
	}

	public static bool operator ==(StrokeStyle left, StrokeStyle right) {
		// Same-instance or both-null gives true without calling Equals; otherwise a null left
		// gives false.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode() {
		// Chains base, bnyj, bnyk, bnyl and bnym in that order by multiplying by -1521134295 and
		// adding each field's hash.
		return (((((base.GetHashCode() * -1521134295) + System.Collections.Generic.EqualityComparer<BrushColor>.Default.GetHashCode(bnyj)) * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(bnyk)) * -1521134295 + System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(bnyl)) * -1521134295 + System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(bnym);
	}

	public override bool Equals(object obj) {
		return Equals(obj as StrokeStyle);
	}

	public sealed override bool Equals(DrawableBase other) {
		return ((object)this).Equals((object)other);
	}

	public bool Equals(StrokeStyle other) {
		// Float fields compare through EqualityComparer<float>, so two NaN widths count as equal,
		// unlike with ==.
		return (object)this == (object)other || (base.Equals((DrawableBase)other) && System.Collections.Generic.EqualityComparer<BrushColor>.Default.Equals(bnyj, other.bnyj) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(bnyk, other.bnyk) && System.Collections.Generic.EqualityComparer<float>.Default.Equals(bnyl, other.bnyl) && System.Collections.Generic.EqualityComparer<float>.Default.Equals(bnym, other.bnym));
	}
}
