/// <summary>
/// Value key made of five strings (family, style, script, culture, variant) on top of the base
/// curve-set data. Two keys are equal when the base comparison holds and all five strings match
/// ordinally and case-sensitively, with two nulls counting as equal. The hash mixes agoa() with the
/// same five strings.
/// </summary>
internal sealed class FontKey3 : CurveSetBase, System.IEquatable<FontKey3> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string family;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string style;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string script;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string culture;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string variant;
	/// <summary>
	/// Shorthand that fixes the kind to FixedDataKind.Unknown.
	/// </summary>
	public FontKey3(string family, string style, string script, string culture, string variant) : this(family, style, script, culture, variant, FixedDataKind.Unknown) {
	}
	/// <summary>
	/// Every key is created with CurveKind.CrdInfo, whatever kind is passed.
	/// </summary>
	public FontKey3(string family, string style, string script, string culture, string variant, FixedDataKind kind) : base(CurveKind.CrdInfo, kind) {
		this.family = family;
		this.style = style;
		this.script = script;
		this.culture = culture;
		this.variant = variant;
	}
	public string GetFamily() => family;
	public string GetStyle() => style;
	public string GetScript() => script;
	public string GetCulture() => culture;
	public string GetVariant() => variant;
	/// <summary>
	/// Lets a comparison made through the base type reach the typed check; any other subtype
	/// compares false.
	/// </summary>
	public override bool Equals(CurveSetBase other) => other is FontKey3 key && Equals(key);
	public bool Equals(FontKey3 other) {
		if (other == null) {
			return false;
		}
		// A same-instance comparison skips the five string comparisons.
		if (ReferenceEquals(this, other)) {
			return true;
		}
		return base.Equals(other) && string.Equals(GetFamily(), other.GetFamily()) && string.Equals(GetStyle(), other.GetStyle()) && string.Equals(GetScript(), other.GetScript()) && string.Equals(GetCulture(), other.GetCulture()) && string.Equals(GetVariant(), other.GetVariant());
	}
	public override bool Equals(object obj) => obj is FontKey3 key && Equals(key);
	public override int GetHashCode() => HashCombiner.Of<CurveKind, string, string, string, string, string>(agoa(), GetFamily(), GetStyle(), GetScript(), GetCulture(), GetVariant());
}
