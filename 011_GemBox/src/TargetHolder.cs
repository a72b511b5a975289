/*
 * Holds a far value for a ReleaseBase subclass; the nested Invoker calls axnl on it from its
 * override of the base hook.
 */
using System.Diagnostics;

internal abstract class TargetHolder : ReleaseBase {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private far target;

	protected TargetHolder(far target) {
		this.target = target;
	}

	/// <summary>
	/// Returned by reference so that calls act on the stored field itself.
	/// </summary>
	public ref far TargetRef() {
		return ref target;
	}

	internal sealed class Invoker : TargetHolder {

		public Invoker(far target) : base(target) {
		}

		protected override void __ne2c244385e62ee941ac717b1() {
			TargetRef().axnl();
		}
	}
}
