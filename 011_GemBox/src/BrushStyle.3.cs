internal sealed partial class BrushStyle : DrawableBase {
	/// <summary>
	/// Used only for construction inside this class; base records context and type, and the colour
	/// goes to boqd.
	/// </summary>
	private BrushStyle(GraphicsContext context, uint type, BrushColor color)
		: base(context, type) {
		boqd = color;
	}

	/// <summary>
	/// Copy constructor: base copies its part, then boqd is taken from the original.
	/// </summary>
	protected BrushStyle(BrushStyle original)
		: base((DrawableBase)original) {
		boqd = original.boqd;
	}

	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.trt(119523674));
		builder.Append(ResourceStrings.trt(119523851));
		// The space is added only when the helper reports it appended members, so an empty body
		// reads as the prefix followed directly by the brace.
		if (__n8bdc16a662ac87c183b19898(builder)) {
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	public static bool operator !=(BrushStyle left, BrushStyle right) {
		return !(left == right);
	}

	public static bool operator ==(BrushStyle left, BrushStyle right) {
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode() {
		// Mixes the base hash and the boqd hash by multiply-and-add, matching the fields Equals
		// compares.
		return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<BrushColor>.Default.GetHashCode(boqd);
	}

	public override bool Equals(object obj) {
		return Equals(obj as BrushStyle);
	}

	public sealed override bool Equals(DrawableBase other) {
		return ((object)this).Equals((object)other);
	}

	public bool Equals(BrushStyle other) {
		return (object)this == (object)other || (base.Equals((DrawableBase)other) && System.Collections.Generic.EqualityComparer<BrushColor>.Default.Equals(boqd, other.boqd));
	}
}
