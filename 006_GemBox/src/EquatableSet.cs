internal sealed partial class EquatableSet<T0> : cge<T0> where T0 : struct, global::System.IEquatable<T0> {
	public EquatableSet() {
	}

	public EquatableSet(global::System.Collections.Generic.IEnumerable<T0> items) : base(items) {
	}

	static EquatableSet() {
		// algh is filled once per closed T0, before first use, with the set that CreateDefault
		// prepares.
		algh = EquatableSet<T0>.CreateDefault();
	}

	private static EquatableSet<T0> CreateDefault() {
		EquatableSet<T0> set = new EquatableSet<T0>();
		set.__ne7d6acebd005d190cb6afcbc(null);
		return set;
	}

	/// <summary>
	/// Equality is decided entirely by aegh(other).
	/// </summary>
	public global::System.Boolean Equals(EquatableSet<T0> other) {
		return aegh(other);
	}
}
