/*
 * Event arguments that carry a context and a target, plus a status that only Validate sets.
 */
using System;

internal sealed class ResultEventArgs : EventArgs
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GlyphKey context;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ValidationTarget target;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ValidationStatus status;

	internal ResultEventArgs(GlyphKey context, ValidationTarget target)
	{
		this.context = context;
		this.target = target;
	}

	internal GlyphKey GetContext()
	{
		return context;
	}

	public ValidationTarget GetTarget()
	{
		return target;
	}

	internal ValidationStatus GetStatus()
	{
		return status;
	}

	private void SetStatus(ValidationStatus value)
	{
		status = value;
	}

	public bool Validate(string value)
	{
		// A target that is not a SignatureDictionary gives Inexistent without checking the value.
		// Only the other branch throws ArgumentNullException for a null value.
		SignatureDictionary signatures = GetTarget() as SignatureDictionary;
		SetStatus((signatures == null) ? ValidationStatus.Inexistent : signatures.chip(value ?? throw new ArgumentNullException(StringTable.GetLabel(-535537131)), GetContext()));
		// True only when the stored status is Correct. Any other status returns false, and the
		// status stays readable through GetStatus.
		return GetStatus() == ValidationStatus.Correct;
	}
}
