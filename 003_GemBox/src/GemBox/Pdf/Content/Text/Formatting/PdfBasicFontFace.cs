/*
 * An abstract font face that maps a glyph to a basic font, character code and width. Subclasses
 * supply that mapping, change acceptance and a non-subset font. Sealing marks the face and makes
 * its font descriptor dictionary deep read-only.
 */
using GemBox.Collections;
using GemBox.Drawing.Text;
using System.Collections.Generic;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal abstract class PdfBasicFontFace
    {
        public abstract PdfBasicFont GetFontCharacterCodeAndWidth(int glyph, ArrayListSegment<char> chars,
            out byte? characterCodeHigh, out byte characterCode, out int width, out bool addReplacementText);

        public abstract bool IsNonStandard { get; }
        public abstract double UnitFactor { get; }

        public bool IsSealed { get; private set; }

        public virtual void Seal()
        {
            // Pending changes are accepted first, while the descriptor dictionary can still be
            // written, and only then is it frozen.
            this.AcceptChanges();
            this.IsSealed = true;
            this.fontDescriptor.Dictionary.SetDeepReadOnly();
        }

        public abstract void AcceptChanges();

        public abstract PdfBasicFont GetNotSubsetFont();

        protected bool isNotSubset;
        protected readonly PdfFontDescriptor fontDescriptor;

        protected PdfBasicFontFace(PdfFontDescriptor fontDescriptor)
        {
            this.fontDescriptor = fontDescriptor;
        }
    }
}
