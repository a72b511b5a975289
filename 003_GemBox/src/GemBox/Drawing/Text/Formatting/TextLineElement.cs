/*
 * Describes one run of a formatted text line: a span of the paragraph text, its kind and its
 * baseline origin. The struct keeps only its index and the owning line, and asks that line for the
 * glyph run, embedded object and paragraph when they are needed.
 */
using System.Diagnostics;
using System.Reflection;

namespace GemBox.Drawing.Text.Formatting {

	[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
	internal readonly struct TextLineElement {

		public int OffsetToFirstChar { get; }
		public int Length { get; }
		public TextLineElementType ElementType { get; }
		public Point BaselineOrigin { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ITextLine line;

		/// <summary>
		/// Position of this element within its line, passed to the line to fetch the matching glyph
		/// run or embedded object.
		/// </summary>
		internal int Index { get; }

		internal TextLineElement(int offsetToFirstChar, int length, TextLineElementType elementType, Point baselineOrigin, int index, ITextLine line) {
			this.OffsetToFirstChar = offsetToFirstChar;
			this.Length = length;
			this.ElementType = elementType;
			this.BaselineOrigin = baselineOrigin;
			this.Index = index;

			this.line = line;
		}

		public TextLine Line => line.Line;

		public GlyphRun Glyphs => line.GetGlyphRun(this.Index);
		public TextLineEmbeddedObject EmbeddedObject => line.GetEmbeddedObject(this.Index);

		/// <summary>
		/// Glyph runs report their own direction, embedded objects resolve theirs against the
		/// owning line, and other types use the paragraph's direction.
		/// </summary>
		internal FlowDirection FlowDirection => ElementType switch {
			TextLineElementType.Glyphs => Glyphs.Properties.FlowDirection,
			TextLineElementType.EmbeddedObject => EmbeddedObject.ResolveFlowDirection(this.Line),
			_ => line.Paragraph.Properties.FlowDirection
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obfuscation]
		private string DebuggerDisplay {
			get {
				string text1 = ToString();

				switch (ElementType) {
					case TextLineElementType.Glyphs:
						var glyphs = Glyphs;
						string text2 = new string(glyphs.Characters.ToArray());
						// When the shaped characters differ from the source span, both are shown
						// as 'source'→'shaped'.
						return (text1 == text2 ? string.Format(null, "'{0}'", text1) : string.Format(null, "'{0}'→'{1}'", text1, text2))
							+ string.Format(null, " {0} {1}, {2}, {3}", BaselineOrigin.ToString("0.###", System.Globalization.NumberFormatInfo.InvariantInfo), glyphs.Properties.FlowDirection, glyphs.Properties.Language, glyphs.Properties.Font.Face.Typeface);
					case TextLineElementType.EmbeddedObject:
						return string.Format(null, "'{0}' {1} {2}", text1,
							BaselineOrigin.ToString("0.###", System.Globalization.NumberFormatInfo.InvariantInfo),
							EmbeddedObject.ResolveFlowDirection(this.Line));
					default:
						return text1;
				}
			}
		}

		public override string ToString() {
			// Offset and length index into the whole paragraph text, so they must lie within it or
			// Substring throws.
			return line.Paragraph.Text.Substring(this.OffsetToFirstChar, this.Length);
		}
	}
}
