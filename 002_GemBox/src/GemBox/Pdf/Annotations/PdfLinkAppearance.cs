namespace GemBox.Pdf.Annotations
{
	using GemBox.Pdf.Content;

	/// <summary>
	/// Represents a PDF link annotation appearance.
	/// </summary>
	public sealed class PdfLinkAppearance : PdfAppearance
	{
		private readonly PdfLinkAnnotation linkAnnotation;

		/// <summary>
		/// The appearance reads and writes the annotation's own dictionary, so border values live
		/// on the annotation itself.
		/// </summary>
		internal PdfLinkAppearance(PdfLinkAnnotation a)
			: base(a.GetDictionary())
		{
			this.linkAnnotation = a;
		}
		/// <summary>
		/// Gets or sets the line width of the border.
		/// </summary>
		public double BorderWidth
		{
			get { return GetBorderWidth(); }
			set { SetBorderWidth(value); }
		}
		/// <summary>
		/// Gets or sets the style of the border.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get { return GetBorderStyle(); }
			set { SetBorderStyle(value); }
		}
		/// <summary>
		/// Gets or sets the line dash pattern for <see cref="PdfBorderStyle.Dash"/> border style.
		/// </summary>
		public PdfLineDashPattern BorderDashPattern
		{
			get { return GetBorderDashPattern(); }
			set { SetBorderDashPattern(value); }
		}
		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		/// <remarks><para>
		/// Set to <c>null</c> to remove the border.
		/// </para></remarks>
		public PdfColor? BorderColor
		{
			get { return GetBorderColor(); }
			set { SetBorderColor(value); }
		}
		private protected override void UpdateBoundsFromQuads()
		{
			// With no quads the current bounds are kept as they are; otherwise they become the box
			// enclosing all quads.
			if (linkAnnotation.Quads.Count > 0)
			{
				// Bounds are assigned between BeginInit and bkny(false), so the change is applied
				// as a single update.
				BeginInit();
				linkAnnotation.Bounds = (PdfRectangle) linkAnnotation.GetBounds();
				bkny(false);
			}
		}
	}
}
