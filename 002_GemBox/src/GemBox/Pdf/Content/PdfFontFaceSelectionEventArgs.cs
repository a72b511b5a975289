/*
 * Carries the state of one font choice to the PdfFonts.FontSelection handlers. The object is
 * reused: Reset loads the text font, simulation flags, symbol flag, character and proposed face
 * without any checks, and it clears both change flags. A handler may then set Character or
 * FontFace. Each setter validates its value against the other and raises its change flag, which
 * the caller reads through IsCharacterChanged and IsFontFaceChanged. The read-only name, style,
 * weight and stretch values come from the text font's descriptor.
 */
using System;

namespace GemBox.Pdf.Content
{
    public sealed class PdfFontFaceSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Unicode code point that needs a glyph; Reset stores it unchecked, and only the setter
        /// enforces the range.
        /// </summary>
        private int character;
        private PdfFontFace fontFace;
        private FontSimulation simulation;
        private readonly PdfDocument document;
        private readonly SaveOptions saveOptions;
        /// <summary>
        /// The PDF font being replaced; all descriptor-based properties dereference it, so they
        /// need a Reset that supplied a font.
        /// </summary>
        private GemBox.Pdf.Content.Text.PdfBasicFont textFont;
        private bool symbol;
        private bool characterChanged;
        /// <summary>
        /// Both change flags stay false until a handler uses a setter, and each Reset clears them
        /// again.
        /// </summary>
        private bool fontFaceChanged;

        internal PdfFontFaceSelectionEventArgs(PdfDocument a, SaveOptions b)
        {
            document = a;
            saveOptions = b;

            // Before the first Reset the text font and face are null and the character is 0.
            SetTextFont(null);

            fontFace = null;
        }

        public PdfDocument Document
        {
            get { return document; }
        }

        public SaveOptions SaveOptions
        {
            get { return saveOptions; }
        }

        public GemBox.Pdf.Content.Text.PdfBasicFont TextFont
        {
            get { return textFont; }
        }

        private void SetTextFont(GemBox.Pdf.Content.Text.PdfBasicFont a)
        {
            textFont = a;
        }

        public bool IsBoldSimulated
        {
            // Tests one bit of the simulation flags passed to Reset; the oblique flag is tested
            // the same way.
            get { return ((simulation & FontSimulation.BoldSimulation) != 0); }
        }

        public bool IsObliqueSimulated
        {
            get { return ((simulation & FontSimulation.ItalicSimulation) != 0); }
        }

        public string? PostScriptName
        {
            // Uses the descriptor's FontName when a descriptor exists; the BaseFont entry is read
            // only when there is no descriptor.
            get { return TextFont.GetFontDescriptor()?.GetFontName().GetValue().ToString() ?? TextFont.GetBaseFont().GetValue().ToString(); }
        }

        public string? FamilyName
        {
            get { return TextFont.GetFontDescriptor()?.FontFamily; }
        }

        public PdfFontStyle? Style
        {
            // Gives Italic only if the descriptor has the Italic flag set; otherwise it gives
            // null, never Normal.
            get { return (TextFont.GetFontDescriptor() is FontDescriptorInfo descriptor && FlagOps.IsSet(descriptor.GetFlags(), FontStyleFlag.Italic)) ? PdfFontStyle.Italic : default(PdfFontStyle?); }
        }

        public PdfFontWeight? Weight
        {
            get { return TextFont.GetFontDescriptor()?.GetFontWeight(); }
        }

        public PdfFontStretch? Stretch
        {
            get { return TextFont.GetFontDescriptor()?.GetFontStretch(); }
        }

        public bool Symbol
        {
            get { return symbol; }
        }

        private void SetSymbol(bool a)
        {
            symbol = a;
        }

        public int Character
        {
            get { return character; }
            set
            {
                // Allows the whole Unicode code-point range, so 0x10FFFF is accepted and 0x110000
                // or -1 throws.
                if (value < 0 || value > 0x10FFFF)
                    throw new ArgumentOutOfRangeException(StringTable.ResolveString(1898138325), (object)value, ArgumentFormatter.FormatPairValues(0, 0x10FFFF));

                // The new character is checked only against a face the handler has already set;
                // the face supplied by Reset is not consulted.
                if (IsFontFaceChanged() && !fontFace.HasCharacter(value))
                    throw new ArgumentException(StringTable.ResolveString(1898138312), StringTable.ResolveString(1898138420));

                character = value;
                SetCharacterChanged(true);
            }
        }

        public PdfFontFace FontFace
        {
            get { return fontFace; }
            set
            {
                ArgumentChecks.ThrowIfNull(value, StringTable.ResolveString(1898425893));

                // Faces backed by a device font are accepted only when the save options are
                // PdfSaveOptions; reading DeviceFontName resolves the font program.
                if (value.DeviceFontName != null && HasNoPdfSaveOptions())
                    throw new ArgumentException(StringTable.ResolveString(1898138415), StringTable.ResolveString(1898138526));

                // The new face must have a glyph for the current character; a negative character,
                // which only Reset can store, skips this check.
                if (Character >= 0 && !value.HasCharacter(Character))
                    throw new ArgumentException(StringTable.ResolveString(1898138312), StringTable.ResolveString(1898138513));

                fontFace = value;
                SetFontFaceChanged(true);
            }
        }

        internal bool IsCharacterChanged()
        {
            return characterChanged;
        }

        private void SetCharacterChanged(bool a)
        {
            characterChanged = a;
        }

        internal bool IsFontFaceChanged()
        {
            return fontFaceChanged;
        }

        private void SetFontFaceChanged(bool a)
        {
            fontFaceChanged = a;
        }

        /// <summary>
        /// Called before each raise to reload all state; clearing the flags last means anything the
        /// handler changes afterwards can be detected.
        /// </summary>
        internal void Reset(GemBox.Pdf.Content.Text.PdfBasicFont a, FontSimulation b, bool c, int d, PdfFontFace e)
        {
            SetTextFont(a);

            simulation = b;

            SetSymbol(c);

            character = d;

            fontFace = e;

            SetCharacterChanged(false);

            SetFontFaceChanged(false);
        }

        internal bool HasNoPdfSaveOptions()
        {
            // Null options count as non-PDF too, because a null value never matches the type test.
            return !(SaveOptions is PdfSaveOptions);
        }
    }
}
