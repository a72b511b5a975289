using System;

/// <summary>
/// Represents a sequence of <see cref="double"/> values that are all NaN, backed by a parameter set.
/// </summary>
internal sealed class NaNSequence : Color3 {

	/// <summary>
	/// The sequence reports zero items, but any index still reads NaN.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ParameterSet __Value;

	internal NaNSequence(ParameterSet __Value) {
		this.__Value = __Value;
	}

	public override ParameterSet GetSource() {
		return __Value;
	}

	public override int GetCount() {
		return 0;
	}

	protected override double GetValueAt(int A_1) {
		return Double.NaN;
	}

	/// <summary>
	/// A new wrapper is created only when the transform produced a different parameter set;
	/// otherwise this instance is reused.
	/// </summary>
	internal override Color3 WithTransform(PdfDocument A) {
		ParameterSet B = __Value.Transform(A);

		if (!ReferenceEquals(B, __Value))
			return new NaNSequence(B);

		return this;
	}

	internal override Color3 WithDocument(AttachMode A) {
		return new NaNSequence(__Value.Attach(A));
	}

}
