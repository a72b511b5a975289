/*
 * Holds a quadrilateral as four mutable corner points kept in the order given to the constructor.
 * Inflate and Expand rewrite the internal corner fields in place, while public callers read them
 * through Point0 to Point3.
 */
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad : System.IEquatable<GemBox.Pdf.Content.PdfQuad>
	{
		public PdfQuad(GemBox.Pdf.Content.PdfPoint point0, GemBox.Pdf.Content.PdfPoint point1, GemBox.Pdf.Content.PdfPoint point2, GemBox.Pdf.Content.PdfPoint point3)
		{
			// No reordering or validation: the corners keep the given order, which the polygon
			// tests and Expand rely on.
			this.Corner0 = point0;
			this.Corner1 = point1;
			this.Corner2 = point2;
			this.Corner3 = point3;
		}

		public GemBox.Pdf.Content.PdfPoint Point0 { get { return this.Corner0; } }

		public GemBox.Pdf.Content.PdfPoint Point1 { get { return this.Corner1; } }

		public GemBox.Pdf.Content.PdfPoint Point2 { get { return this.Corner2; } }

		public GemBox.Pdf.Content.PdfPoint Point3 { get { return this.Corner3; } }

		#region Private fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfPoint Corner0;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfPoint Corner1;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfPoint Corner2;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfPoint Corner3;

		#endregion
	}
}
