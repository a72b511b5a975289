namespace GemBox.Pdf.Content
{
	using System;
	using System.Diagnostics;
	using GemBox.Drawing.Text.Formatting;
	using PdfCrossReferenceTable = System.Collections.Generic.SortedDictionary<uint, Pdf.Structure.PdfCrossReference>;

	/// <summary>
	/// Encapsulates a text line with its formatting and layout properties.
	/// </summary>
	internal class PdfFormattedTextLine
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly TextLine line;

		/// <summary>
		/// Wraps a single line formatted by PdfFormattedText.FormatLine; all values are read from
		/// that line.
		/// </summary>
		internal PdfFormattedTextLine(TextLine line) => this.line = line;

		#region Public Properties

		#region Length

		/// <summary>
		/// Gets number of all characters in the line.
		/// </summary>
		/// <value>Number of all characters.</value>
		public int Length => this.line.Length;
		#endregion

		#region Width

		/// <summary>
		/// Gets width of the line.
		/// </summary>
		/// <value>Width in points.</value>
		/// <remarks>
		/// Use this property to determine the actual width of the line.
		/// </remarks>
		public double Width => this.line.Width;
		#endregion

		#region Height

		/// <summary>
		/// Gets the height of the line.
		/// </summary>
		/// <value>Height in points.</value>
		/// <remarks>
		/// Use this property to determine the actual height of the line.
		/// </remarks>
		public double Height => this.line.Height;
		#endregion

		#region Baseline

		/// <summary>
		/// Gets line's baseline offset from the topleft corner of the text.
		/// </summary>
		/// <value>Offset in points.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double Baseline => this.line.Baseline;
		#endregion
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a <see cref="String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="String" /> that represents this instance.</returns>
		public override string ToString() => this.line.ToString();
		#endregion
	}
}
