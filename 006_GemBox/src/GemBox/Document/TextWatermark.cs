/*
 * Represents a text watermark as a text-path TextBox holding one centred paragraph. The text, font
 * and colour properties all read from or write to that first paragraph. The TextBox is built
 * lazily on first access, unless an existing one is passed to the internal constructor; the public
 * constructors set text and size through it. A zero size means automatic: RefreshLayout calls
 * UpdateSize, which measures the text and scales it to fit the section's page content area,
 * allowing for diagonal rotation.
 */
using System;
using System.Collections.Generic;
using GemBox.Document.Drawing;

namespace GemBox.Document
{
    public class TextWatermark : Watermark
    {
        /// <summary>
        /// Created lazily by the TextBox property, or supplied by the internal constructor.
        /// </summary>
        private TextBox _textBox;

        public TextWatermark(DocumentModel document, string text)
            : this(document, text, 0, 0)
        {
        }

        public TextWatermark(DocumentModel document, string text, double width, double height)
            : this(document, text, width, height, LengthUnit.Point)
        {
        }

        /// <summary>
        /// A width and height of 0, as the shorter constructors pass, leave Size zero, so the real
        /// size is computed later by UpdateSize.
        /// </summary>
        public TextWatermark(DocumentModel document, string text, double width, double height, LengthUnit lengthUnit)
        {
            SetDocument(document);

            Text = text;
            Size = new Size(width, height, lengthUnit);
        }

        internal TextWatermark(TextBox textBox)
        {
            SetDocument(textBox.Document);

            _textBox = textBox;
        }

        /// <summary>
        /// Reads the paragraph-mark format of the first block, which must be a Paragraph; the
        /// getters treat it as the watermark's representative format.
        /// </summary>
        private CharacterFormat GetMainCharacterFormat()
        {
            return TextBox.Blocks.Cast<Paragraph>(0).CharacterFormatForParagraphMark;
        }

        /// <summary>
        /// Yields the paragraph-mark format, then a CharacterFormat over each inline that is an
        /// IFormatSource&lt;TextStyle&gt;. The setters use these to apply one value to the mark and
        /// to every formatted inline.
        /// </summary>
        private IEnumerable<CharacterFormat> GetCharacterFormats()
        {
            var paragraph = TextBox.Blocks.Cast<Paragraph>(0);

            yield return paragraph.CharacterFormatForParagraphMark;

            var inlines = paragraph.Inlines;
            for (int i = 0; i < inlines.Count; i++)
                if (inlines[i] is IFormatSource<TextStyle> formatSource)
                    yield return new CharacterFormat(formatSource);
        }

        public Size Size
        {
            get { return TextBox.Layout.Size; }
            set { TextBox.Layout.Size = value; }
        }

        public string Text
        {
            get { return TextBox.Blocks.Cast<Paragraph>(0).Inlines.Content.ToString(); }

            set
            {
                var paragraph = TextBox.Blocks.Cast<Paragraph>(0);
                // Captured before the inlines are cleared, so the inlines from Run.SplitText take
                // the paragraph mark's formatting.
                var mainCharacterFormat = GetMainCharacterFormat();

                paragraph.Inlines.Clear();
                foreach (var inline in Run.SplitText(GetDocument(), value, mainCharacterFormat, null))
                    paragraph.Inlines.Add(inline);
            }
        }

        public string FontName
        {
            get { return GetMainCharacterFormat().FontName; }

            set
            {
                foreach (var characterFormat in GetCharacterFormats())
                    characterFormat.FontName = value;
            }
        }

        public Color Color
        {
            get { return GetMainCharacterFormat().FontColor; }

            set
            {
                foreach (var characterFormat in GetCharacterFormats())
                    characterFormat.FontColor = value;
            }
        }

        public bool Semitransparent
        {
            // Alpha within 2 of 127 counts as semitransparent: 125 to 129 give true, 255 gives
            // false.
            get { return Math.Abs(GetMainCharacterFormat().FontColor.GetAlpha() - 127) <= 2; }

            set
            {
                foreach (var characterFormat in GetCharacterFormats())
                    characterFormat.FontColor = new Color(value ? (byte)127 : (byte)255, characterFormat.FontColor);
            }
        }

        public TextBox TextBox
        {
            get
            {
                if (_textBox == null)
                {
                    // The layout starts at 0 x 0, so the watermark is auto-sized until a size is
                    // set.
                    _textBox = new TextBox(GetDocument(), Watermark.CreateLayout(new Size(0, 0), true));
                    _textBox.SetShapeType(ShapeType.TextPath);
                    _textBox.TextBoxFormat.InternalMargin = Padding.None;

                    TextBox.Outline.Fill.SetEmpty();
                    var paragraph = new Paragraph(GetDocument(), new Run(GetDocument()) { CharacterFormat = { Size = 1 } })
                    {
                        ParagraphFormat = { Alignment = HorizontalAlignment.Center, SpaceBeforeAuto = false, SpaceAfterAuto = false, SpaceBefore = 0, SpaceAfter = 0, LineSpacing = 1, LineSpacingRule = LineSpacingRule.Multiple },
                        CharacterFormatForParagraphMark = { Size = 1 }
                    };
                    
                    // The paragraph must be added before Color and Semitransparent are set,
                    // because their setters go through GetCharacterFormats, which casts the first
                    // block to Paragraph. _textBox is already assigned, so those nested TextBox
                    // reads don't rebuild it.
                    _textBox.Blocks.Add(paragraph);

                    Color = Color.Black;
                    Semitransparent = true;
                }

                return _textBox;
            }
        }

        public void SetDiagonal()
        {
            // Any non-zero rotation makes GetAutoSize use its diagonal fit, not just 315.
            TextBox.Layout.Transform.Rotation = 315;
        }

        public void SetHorizontal()
        {
            TextBox.Layout.Transform.Rotation = 0;
        }

        internal void UpdateSize()
        {
            // An explicit non-zero size is kept; only a zero size is replaced.
            if (Size.IsZero())
                TextBox.Layout.Size = GetAutoSize();
        }

        private Size GetAutoSize()
        {
            // Outside a Section, or with empty text, there is nothing to fit, so a zero size is
            // returned.
            var section = GetParagraph().ParentCollection.GetParent() as Section;
            if (section == null || Text.Length == 0)
                return new Size(0, 0);

            var pageSetup = section.PageSetup;
            var pageMargins = pageSetup.PageMargins;
            // The available area is the page size minus the margins, with the gutter counted on
            // the left and top.
            var size = new Size(pageSetup.PageWidth - pageSetup.GetLeftMarginWithGutter() - pageMargins.Right,
                pageSetup.PageHeight - pageSetup.GetTopMarginWithGutter() - pageMargins.Bottom);

            var textBoxFormat = TextBox.TextBoxFormat;
            var autoFit = textBoxFormat.AutoFit;
            // AutoFit is switched to ResizeShapeToFitText and the shape is shrunk to 1 x 1 pt, so
            // formatting grows it to the text's natural size. The previous AutoFit is restored
            // straight after; the 1 x 1 layout size stays until the caller assigns the result.
            textBoxFormat.AutoFit = TextAutoFit.ResizeShapeToFitText;
            TextBox.Layout.Size = new Size(1, 1, LengthUnit.Point);
            FormattedDrawingElement textBoxSize = TextBox.FormatDrawing();
            textBoxFormat.AutoFit = autoFit;
            var imageSize = new Size(textBoxSize.Width, textBoxSize.Height);

            double ratio;
            if (TextBox.Layout.Transform.Rotation == 0)
            {
                // Unrotated, the smaller ratio fits both sides: a 468 x 648 area and a 200 x 50
                // measure give min(2.34, 12.96) = 2.34, so 468 x 117.
                ratio = Math.Min(size.Width / imageSize.Width, size.Height / imageSize.Height);
            }
            else
            {
                // At 45 degrees both projections of a w x h box are (w + h) / sqrt 2, so that
                // extent is fitted to the smaller page side: 468 / (250 / 1.414 ≈ 176.8) ≈ 2.65,
                // giving about 529 x 132.
                ratio = Math.Min(size.Width, size.Height) / ((imageSize.Width + imageSize.Height) / Math.Sqrt(2));
            }

            return new Size(imageSize.Width * ratio, imageSize.Height * ratio);
        }

        internal override Shape GetShape()
        {
            return TextBox;
        }

        internal override void RefreshLayout()
        {
            UpdateSize();
        }
    }
}
