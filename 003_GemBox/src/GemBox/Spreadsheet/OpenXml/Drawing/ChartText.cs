/*
 * Holds one piece of chart text: plain text in a StringBuilder, an optional rich TextBox, and
 * paragraph and run format providers, plus rotation and vertical settings. The shorter
 * constructors fall back to empty text and format providers built from all-null arguments.
 */
using System.Text;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.OpenXml.Drawing {
	#region ChartText

	internal sealed class ChartText {

		// Required.
		public StringBuilder Text { get; }
		public TextBox? RichText { get; }
		public ITextFormatProvider ParagraphFormatProvider { get; }
		public ITextFormatProvider RunFormatProvider { get; }

		// Optional.
		public bool IsRich { get; set; }
		public int Rotation { get; set; }
		public string? Vertical { get; set; }

		public ChartText() : this(null) { }

		public ChartText(string? text) : this(text, new TextFormatProvider(null, null, null, null), new TextFormatProvider(null, null, null, null)) { }

		public ChartText(string? text, ITextFormatProvider paragraphFormatProvider, ITextFormatProvider runFormatProvider, TextBox? richText = null) {
			// Null text becomes an empty builder, so Text is never null and can be appended to
			// directly.
			this.Text = text != null ? new StringBuilder(text) : new StringBuilder();
			this.ParagraphFormatProvider = paragraphFormatProvider;
			this.RunFormatProvider = runFormatProvider;
			this.RichText = richText;
		}
	}

	#endregion

}
