/*
 * Pairs a DoubleVector with its own KeyValue scope. The count and the values are read straight
 * from the wrapped vector, and only the stored key takes part in binding and transforming.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class BoundView : DoubleVector {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly DoubleVector inner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly KeyValue scope;

	internal BoundView(DoubleVector values, KeyValue keyValue) {
		inner = values;
		scope = keyValue;
	}
	
	[SpecialName]
	public override KeyValue GetScope() {
		return scope;
	}

	[SpecialName]
	public override int GetCount() {
		return inner.GetCount();
	}

	protected override double GetValue(int index) {
		return inner[index];
	}
	
	internal override DoubleVector Bind(DrawingContext context) {
		var bound = scope.Bind(context);
		// Reference equality lets binding return this same wrapper when the scope comes back
		// unchanged. The inner vector is shared as it is and is never bound itself.
		if (!ReferenceEquals(bound, scope))
			return new BoundView(inner, bound);

		return this;
	}
	
	internal override DoubleVector Transform(CloneMapper mapper) {
		return new BoundView(inner, scope.Transform(mapper));
	}
}
