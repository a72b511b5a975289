internal sealed partial class ElementKey : etx<ElementKey> {
	public ElementKey() {
	}

	/// <summary>
	/// Two keys are equal only when arhf(other) holds and both share the very same ares() and
	/// axmi() instances. The object casts force reference comparison, so objects that are equal but
	/// distinct make the keys unequal.
	/// </summary>
	public override global::System.Boolean Equals(ElementKey other) {
		return arhf(other) && (object) ares() == (object) other.ares() && (object) axmi() == (object) other.axmi();
	}

	/// <summary>
	/// Every part is combined by XOR, so the order of these lines does not change the result. A
	/// Nullable part without a value adds 0, because Nullable's GetHashCode gives 0 in that case,
	/// and the explicitly checked parts (ares, argk, arek, argt) also add 0 when null.
	/// </summary>
	public override global::System.Int32 GetHashCode() {
		global::System.Int32 hash = ardu.GetHashCode();
		hash ^= (ares() == null) ? 0 : ares().GetHashCode();
		hash ^= arew().GetHashCode();
		hash ^= arey().GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfa()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfc()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfe()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfi()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfk()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Boolean>) arfm()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Boolean>) arfo()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Double>) arfq()).GetHashCode();
		hash ^= arfs().GetHashCode();
		hash ^= argi().GetHashCode();
		hash ^= (argk() == null) ? 0 : argk().GetHashCode();
		hash ^= axmi().GetHashCode();
		hash ^= argm().GetHashCode();
		hash ^= (arek == null) ? 0 : arek.GetHashCode();
		hash ^= argt()?.GetHashCode() ?? 0;
		hash ^= ((global::System.Nullable<global::System.Boolean>) argo()).GetHashCode();
		hash ^= ((global::System.Nullable<global::System.Boolean>) argq()).GetHashCode();
		hash ^= argv().GetHashCode();
		hash ^= argx().GetHashCode();
		return hash;
	}
}
