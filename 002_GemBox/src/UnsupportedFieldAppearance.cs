/*
 * Serves as the appearance for UnknownPdfField: flattening is reported as unsupported, and writing
 * an appearance throws NotSupportedException.
 */
using System;
using GemBox.Pdf.Forms;
#pragma warning disable 1591
internal sealed class UnsupportedFieldAppearance : PdfFieldAppearance {
	internal override bool SupportsFlatten() => false;
	private protected override void WriteAppearance() { throw new System.NotSupportedException(); }
	public UnsupportedFieldAppearance(UnknownPdfField parent) : base(parent) {}
#pragma warning restore 1591
}
