/*
 * Holds a pending cell-style change as a format-change revision. Clone gives the copy a Clone of
 * that change (null stays null), then calls CopyTo for the base revision's state.
 */
using System;
using System.Collections.Generic;
using GemBox.Document.Tracking;

internal sealed partial class FormatChangeRevision2 : Revision2
{
	public FormatChangeRevision2() : base(RevisionType.FormatChange)
	{
	}

	public CellStyleProperties GetPendingChange() => this.pendingChange;
	public void SetPendingChange(CellStyleProperties value) => this.pendingChange = value;

	public override Revision2 Clone()
	{
		var result = new FormatChangeRevision2();
		result.SetPendingChange(this.GetPendingChange()?.Clone());
		this.CopyTo(result);
		return result;
	}
}
