/// <summary>
/// Value pairing a non-negative amount with a LineSpacingRule2 unit. The constructor normalises its
/// input: unit 0 forces the amount to 0, and a NaN or negative amount becomes 0. For example, (-3,
/// nonzero unit) stores (0, unit). Equality compares both fields, and ToString uses a fixed
/// resource text when the unit is 0.
/// </summary>
internal struct SizeSpec : global::System.IEquatable<SizeSpec> {
	#region Constructors

	public SizeSpec(double originalValue, LineSpacingRule2 unit) {
		// A struct constructor must assign every field before calling methods on this; clearing
		// first allows the setter calls below.
		this = default;

		if (unit == 0)
			originalValue = 0;
		else if (double.IsNaN(originalValue) || originalValue < 0)
			originalValue = 0;

		SetAmount(originalValue);
		SetUnit(unit);
	}

	#endregion

	#region Public Fields

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly SizeSpec Automatic = new SizeSpec(0, LineSpacingRule2.Auto);

	#endregion

	#region Public Methods

	public readonly double GetAmount() {
		return amount;
	}

	private void SetAmount(double value) {
		amount = value;
	}

	public readonly LineSpacingRule2 GetUnit() {
		return unit;
	}

	private void SetUnit(LineSpacingRule2 value) {
		unit = value;
	}

	public bool Equals(SizeSpec other) => GetAmount() == other.GetAmount() && GetUnit() == other.GetUnit();

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Style",
		"IDE0079:Remove unnecessary suppression",
		Justification = "False warning")]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Style",
		"IDE0019:Use pattern matching",
		Justification = "https://github.com/dotnet/roslyn/issues/13935")]
	public override bool Equals(object obj) {
		if (obj is SizeSpec size)
			return Equals(size);

		return false;
	}

	public override int GetHashCode() => HashCombiner.Of(GetAmount().GetHashCode(), (int)GetUnit());

	public override string ToString() {
		if (GetUnit() == 0)
			return ResourceStrings.GetString(-1865412852);

		// Uses the invariant culture, so the amount is formatted the same way on every machine.
		return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865412833), GetUnit(), GetAmount());
	}

	#endregion

	#region Fields

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private double amount;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private LineSpacingRule2 unit;

	#endregion
}
