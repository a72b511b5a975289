internal sealed partial class ElementKeyWithSize : etx<ElementKeyWithSize> {
	public ElementKeyWithSize() {
	}

	/// <summary>
	/// axmi() is compared by reference through the object casts, so only keys that share a single
	/// axmi() instance can be equal.
	/// </summary>
	public override global::System.Boolean Equals(ElementKeyWithSize other) {
		return azbo(other) && (object) axmi() == (object) other.axmi();
	}

	public override global::System.Int32 GetHashCode() {
		global::System.Int32 hash = axmi().GetHashCode();
		hash ^= azbf().GetHashCode();
		hash ^= azbh().HasValue ? azbh().GetHashCode() : 0;
		return hash;
	}
}
