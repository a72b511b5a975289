/*
 * Mutable IStyleRecord holding a resource key, a font descriptor and an enabled flag, exposed
 * through explicit interface members for FontExtensions to read and update. TryResolve stores the
 * key, clears the descriptor and flag so no earlier result carries over, and lets GetOrResolveFont
 * produce the descriptor. It returns true unless that call set the flag.
 */
using System;

/// <exclude/>
internal sealed class ResolvedReference : IStyleRecord, IEquatable<IStyleRecord> {

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ResourceKey __Rect;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontDescriptor __TransformErrorReason;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool __TransformedValid;

	public ResolvedReference() {
	}

	/// <exclude/>
	internal bool TryResolve(ResourceKey __Rect, out FontDescriptor __TransformErrorReason) {
		this.__Rect = __Rect;
		this.__TransformErrorReason = null;
		__TransformedValid = false;

		__TransformErrorReason = FontExtensions.GetOrResolveFont(this);

		return !__TransformedValid;
	}

	bool IEquatable<IStyleRecord>.Equals(IStyleRecord A) {
		return FontExtensions.IsSameFont(this, A);
	}

	/// <summary>
	/// Returns a reference to the field, so callers can modify the stored key in place.
	/// </summary>
	ref ResourceKey IStyleRecord.GetRecord() {
		return ref this.__Rect;
	}

	FontDescriptor IStyleRecord.GetFormatKey() {
		return this.__TransformErrorReason;
	}

	void IStyleRecord.SetFormatKey(FontDescriptor A_1) {
		this.__TransformErrorReason = A_1;
	}

	bool IStyleRecord.IsEnabled() {
		return this.__TransformedValid;
	}

	void IStyleRecord.SetEnabled(bool A_1) {
		this.__TransformedValid = A_1;
	}

	bool IStyleRecord.IsReadOnly() {
		return false;
	}

}
