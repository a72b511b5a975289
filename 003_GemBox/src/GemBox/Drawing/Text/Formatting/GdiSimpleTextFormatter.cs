/*
 * Measures text with the GDI TextRenderer in device pixels and converts the result to points using
 * the system DPI. When a width is given, it finds how many leading characters fit on one line. It
 * starts from a proportional guess and snaps it to word boundaries. It then grows or shrinks one
 * word at a time, drops to single characters when no whole word fits, and as a last resort forces
 * the first character onto the line. The private Measure helper decides "fits" by comparing a
 * constrained measurement with an unconstrained one.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace GemBox.Drawing.Text.Formatting
{
    using Size = System.Drawing.Size;

    internal sealed class GdiSimpleTextFormatter : GdiBaseSimpleTextFormatter
    {
        public static readonly bool CanUseGdi = GetCanUseGdi();

        private static bool GetCanUseGdi()
        {
            // GDI is usable only when the reported DPI awareness is above zero and measuring "A"
            // works without an exception.
            if (WindowsInterop.GetDpiAwareness() <= 0)
                return false;

            try
            {
                using (var font = new Font(FontFamily.GenericSansSerif, 10))
                {
                    var size = TextRenderer.MeasureText("A", font);
                    return size.Width > 0;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// WordBreak lets a narrow proposed width wrap the text. The fit test relies on this,
        /// because wrapping changes the measured size.
        /// </summary>
        private static readonly TextFormatFlags defaultFlags =
            TextFormatFlags.Left | TextFormatFlags.Top |
            TextFormatFlags.WordBreak |
            TextFormatFlags.NoPadding;

        private readonly double devicePixelToPointScaleFactor;

        public GdiSimpleTextFormatter()
        {
            var systemResolution = WindowsInterop.GetDpi();
            // At 96 dpi the factor is 0.75 points per pixel; at 144 dpi it is 0.5.
            devicePixelToPointScaleFactor = 72 / systemResolution;
        }

        protected override GemBox.Size Measure(
            string value, Font font, double width, out int charactersFitted)
        {
            Size size;

            // With no width limit, the whole string is measured on one unconstrained line and
            // every character counts as fitted.
            if (width == 0)
            {
                charactersFitted = value.Length;
                size = TextRenderer.MeasureText(value, font, new Size(int.MaxValue, int.MaxValue), defaultFlags);
            }
            else
            {
                // Converts the point width to pixels and rounds it; at 96 dpi, 150 points becomes
                // 200 pixels.
                var proposedSize = new Size((int)(width / devicePixelToPointScaleFactor + 0.5), int.MaxValue);

                if (Measure(value, font, proposedSize, out size))
                    charactersFitted = value.Length;
                else
                {
                    // Scales the length by the width ratio and rounds it, then extends it past the
                    // next word and its trailing spaces. For example, 40 characters measuring 400
                    // px against 200 px gives 20.5, which is truncated to 20 and then extended to
                    // the next word end.
                    charactersFitted = GetLengthEndingWithNextWord(value, (int)(value.Length * ((double)proposedSize.Width / size.Width) + 0.5));

                    if (Measure(value.Substring(0, charactersFitted), font, proposedSize, out size))
                    {
                        // The guess fits, so the code adds one word at a time. It stops when a
                        // longer prefix no longer fits, or when the next word end does not move
                        // past the current count.
                        var charactersFittedEnd = GetLengthEndingWithNextWord(value, charactersFitted);
                        Size sizeEnd;
                        while (charactersFittedEnd <= value.Length && charactersFittedEnd > charactersFitted && Measure(value.Substring(0, charactersFittedEnd), font, proposedSize, out sizeEnd))
                        {
                            charactersFitted = charactersFittedEnd;
                            size = sizeEnd;
                            charactersFittedEnd = GetLengthEndingWithNextWord(value, charactersFitted);
                        }
                    }
                    else
                    {
                        // The guess is too long, so the code steps back one word at a time until a
                        // prefix fits or nothing is left.
                        charactersFitted = GetLengthEndingWithPreviousWord(value, charactersFitted);

                        while (charactersFitted > 0 && !Measure(value.Substring(0, charactersFitted), font, proposedSize, out size))
                            charactersFitted = GetLengthEndingWithPreviousWord(value, charactersFitted);

                        // No whole word fits, so the code adds characters one at a time and keeps
                        // the size of the longest prefix that fits.
                        if (charactersFitted == 0)
                        {
                            charactersFitted++;
                            Size sizeCharOnLine;
                            while (charactersFitted <= value.Length && Measure(value.Substring(0, charactersFitted), font, proposedSize, out sizeCharOnLine))
                            {
                                charactersFitted++;
                                size = sizeCharOnLine;
                            }
                            // The loop stops one past the last count that fit, so this steps back.
                            charactersFitted--;

                            // Trailing spaces are absorbed into the fitted run so the next line
                            // does not start with them.
                            while (charactersFitted < value.Length && value[charactersFitted] == ' ')
                                charactersFitted++;
                        }

                        if (charactersFitted == 0) // First character doesn't fit.
                        {
                            // We must do full MeasureText here, because it can be different
                            // from proposedSize only in height (in width it will be 0).
                            size = TextRenderer.MeasureText(value.Substring(0, 1), font, new Size(int.MaxValue, int.MaxValue), defaultFlags);

                            // Use desired width just for first character when it doesn't fit.
                            size.Width = proposedSize.Width;
                            charactersFitted = 1;
                        }
                    }
                }
            }

            // Converts pixels to points; 200 × 100 px at 96 dpi gives 150 × 75 points.
            return new GemBox.Size(
                size.Width * devicePixelToPointScaleFactor,
                size.Height * devicePixelToPointScaleFactor);
        }

        /// <summary>
        /// Text fits when measuring against proposedSize gives exactly the unconstrained size and
        /// stays within the proposed bounds, meaning no wrap occurred. The size returned through
        /// out is always the unconstrained one.
        /// </summary>
        private static bool Measure(string value, Font font, Size proposedSize, out Size size)
        {
            size = TextRenderer.MeasureText(value, font, new Size(int.MaxValue, int.MaxValue), defaultFlags);
            var sizeProposed = TextRenderer.MeasureText(value, font, proposedSize, defaultFlags);

            return sizeProposed.Width == size.Width &&
                   sizeProposed.Height == size.Height &&
                   sizeProposed.Width <= proposedSize.Width &&
                   sizeProposed.Height <= proposedSize.Height;
        }

        /// <summary>
        /// Returns the index just past the next run of spaces at or after length, or value.Length
        /// if there is none. For "ab cd  ef" with length 4, this returns 7.
        /// </summary>
        private static int GetLengthEndingWithNextWord(string value, int length)
        {
            for (var i = length; i < value.Length; i++)
            {
                if (value[i] == ' ')
                {
                    i++;
                    while (i < value.Length && value[i] == ' ')
                        i++;
                    return i;
                }
            }

            return value.Length;
        }

        /// <summary>
        /// Skips spaces before length, then returns the index just after the previous space, or 0
        /// if there is none. For "ab cd  ef" with length 7, this returns 3. A length of 0 also
        /// returns 0.
        /// </summary>
        private static int GetLengthEndingWithPreviousWord(string value, int length)
        {
            length--;
            while (length >= 0 && value[length] == ' ')
                length--;

            for (var i = length; i >= 0; i--)
                if (value[i] == ' ')
                    return i + 1;
            return 0;
        }
    }
}
