/*
 * Measures the size of a text paragraph with System.Drawing fonts, leaving the string measurement
 * itself to a derived class through the abstract Measure overload. Measure walks the paragraph run
 * by run from a start index. It turns each run's typeface and size into a cached Font via GetFont,
 * then folds per-line widths and heights into an overall bounding size. GetFont resolves a family
 * in one of three ways: generic families for device font names, installed families by name, or a
 * private font collection loaded from font files or pinned in-memory font data. The caches, the
 * private collection and the pinned buffers live as long as the formatter, and Dispose releases
 * them.
 */
using GemBox.Drawing.Text.Primitives;
using GemBox.Drawing.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using GemBox.IO;

namespace GemBox.Drawing.Text.Formatting
{
    using InternalExtensions;

    /// <summary>
    /// Derived classes supply only string measurement; every Font and FontFamily created here is
    /// cached and disposed by this instance, so callers must not dispose them.
    /// </summary>
    internal abstract class GdiBaseSimpleTextFormatter : SimpleTextFormatter
    {
        /// <summary>
        /// One Font per distinct canonical typeface and size pair, reused across Measure calls
        /// until Dispose.
        /// </summary>
        private readonly Dictionary<FontKey, Font> fontCache = new Dictionary<FontKey, Font>();
        /// <summary>
        /// Keyed by base URI plus family name. A value can be null when the private collection
        /// holds no family with the expected name, and that null is cached too, so the lookup is
        /// not retried.
        /// </summary>
        private readonly Dictionary<FontFamilyIdentifier, FontFamily> fontFamilyCache = new Dictionary<FontFamilyIdentifier, FontFamily>();

        /// <summary>
        /// Created lazily for the first family that has a base URI; a single collection accumulates
        /// every private font loaded.
        /// </summary>
        private PrivateFontCollection privateFontCollection;
        /// <summary>
        /// Handles keep in-memory font bytes pinned for as long as the private collection may read
        /// them.
        /// </summary>
        private List<GCHandle> memoryFonts;

        /// <summary>
        /// Undefined until first queried, then holds the stored answer.
        /// </summary>
        private Defined<bool> canUseMemoryFonts;

        /// <summary>
        /// Pins and releases an empty array as a probe; on a platform without pinning the
        /// allocation throws instead of returning false.
        /// </summary>
        private static bool CanUseMemoryFontsCore()
        {
            // Check if pinning memory is supported, e.g. on UWP it isn't.
            // Note: UWP may still throw exception (PlatformNotSupportedException) if HWA is used.
            GCHandle.Alloc(Empty<byte>.Array, GCHandleType.Pinned).Free();
            return true;
        }

        /// <summary>
        /// The first read stores true and later reads return the stored value.
        /// </summary>
        private bool CanUseMemoryFonts => this.canUseMemoryFonts.IsDefined
            ? this.canUseMemoryFonts
            : this.canUseMemoryFonts = true;

        /// <summary>
        /// The loop ends only at an EndOfParagraph run. Width is the widest finished line and
        /// height is the sum of line heights. Example: lines of 40×12 and 55×12 give Size(55, 24).
        /// A paragraphWidth of zero or less means zero is passed as the available width.
        /// </summary>
        public sealed override Size Measure(TextParagraph paragraph, int firstCharIndex, double paragraphWidth)
        {
            // lineWidth and lineHeight describe the line being built, while width and height hold
            // completed lines; OnEndOfLine merges the first pair into the second.
            double lineWidth = 0;
            double lineHeight = 0;
            double width = 0;
            double height = 0;

            bool shouldContinue = true;

            while (shouldContinue)
            {
                // Each case advances firstCharIndex, so the next iteration fetches the run that
                // follows.
                TextRun textRun = GetShapeableTextRun(paragraph, firstCharIndex, true);

                switch (textRun.RunType)
                {
                    case TextRunType.EndOfLine:
                        {
                            // In case of an empty line we need to calculate height
                            if (lineHeight == 0)
                            {
                                TextRunProperties textRunProperties = textRun.Properties;
                                Font font = GetFont(new FontKey(textRunProperties.Typeface.GetCanonical(), textRunProperties.Size));

                                // A single space measured without a width limit yields the line
                                // height of the run's font, so a blank line adds that height
                                // instead of zero.
                                lineHeight = Measure(" ", font, 0, out int charactersFitted).Height;
                            }

                            OnEndOfLine(ref lineWidth, ref lineHeight, ref width, ref height);

                            firstCharIndex += textRun.Length;
                            break;
                        }
                    // Like EndOfLine, but it also ends the loop, which guarantees the final line
                    // is flushed into width and height.
                    case TextRunType.EndOfParagraph:
                        {
                            // In case of an empty line we need to calculate height
                            if (lineHeight == 0)
                            {
                                TextRunProperties textRunProperties = textRun.Properties;
                                Font font = GetFont(new FontKey(textRunProperties.Typeface.GetCanonical(), textRunProperties.Size));

                                lineHeight = Measure(" ", font, 0, out int charactersFitted).Height;
                            }

                            OnEndOfLine(ref lineWidth, ref lineHeight, ref width, ref height);

                            firstCharIndex += textRun.Length;
                            shouldContinue = false;
                            break;
                        }
                    case TextRunType.EmbeddedObject:
                        {
                            // Skip embedded objects, GdiSimpleTextFormatter should be used only for simple scenarios.
                            firstCharIndex += textRun.Length;
                            break;
                        }
                    case TextRunType.Characters:
                        {
                            TextRunProperties textRunProperties = textRun.Properties;
                            Font font = GetFont(new FontKey(textRunProperties.Typeface.GetCanonical(), textRunProperties.Size));

                            // MeasureString works like MeasureCharacterRanges with the following notes taken from
                            // https://docs.microsoft.com/en-us/dotnet/api/system.drawing.graphics.measurestring
                            // 
                            // - The MeasureString method can return a PointF with height 0 and width that is not zero.
                            //   This can occur when the String contains a space (' ') as the only character.
                            //
                            // - Some versions of the MeasureString method return a width that is six character widths
                            //   too wide and a height that is the font's height times the number of lines. This can
                            //   occur when characters are outside the line filled rectangle. Set this.Rectangle
                            //   properly to avoid these erroneous results.

                            Size size = Measure(textRun.ToString(), font, paragraphWidth > 0 ? paragraphWidth - lineWidth : 0, out int charactersFitted);

                            // The size was requested against the space left on this line. For
                            // example, paragraphWidth 200 with lineWidth 150 offers 50. Without a
                            // paragraph width, 0 is offered and the derived Measure decides what
                            // that means.
                            lineWidth += size.Width;

                            // The tallest run on a line sets that line's height.
                            if (size.Height > lineHeight)
                            {
                                lineHeight = size.Height;
                            }

                            // Fewer fitted characters means the run wrapped, so the line is
                            // closed. Because firstCharIndex advances only by charactersFitted,
                            // the next iteration fetches the rest of the run on a new line.
                            // Example: a 10-character run with 6 fitted closes the line and
                            // resumes at the 7th character.
                            if (charactersFitted < textRun.Length)
                            {
                                // Max paragraph width
                                OnEndOfLine(ref lineWidth, ref lineHeight, ref width, ref height);
                            }

                            firstCharIndex += charactersFitted;
                            break;
                        }
                }
            }

            return new Size(width, height);
        }

        /// <summary>
        /// Must measure value in font within width and report how many leading characters fit. The
        /// caller advances and wraps by that count, so a count larger than the string's length
        /// would skip characters.
        /// </summary>
        protected abstract Size Measure(string value, Font font, double width, out int charactersFitted);

        /// <summary>
        /// Width keeps the larger of the two values, height gains the line's height, and the line
        /// accumulators reset to zero for the next line.
        /// </summary>
        private static void OnEndOfLine(ref double lineWidth, ref double lineHeight, ref double width, ref double height)
        {
            if (lineWidth > width)
            {
                width = lineWidth;
            }

            lineWidth = 0;
            height += lineHeight;
            lineHeight = 0;
        }

        /// <summary>
        /// Composite typefaces first try a device font name; other typefaces use their canonical
        /// Win32 family. A null family or any exception falls back to generic sans serif. If the
        /// chosen family lacks the requested style, Regular is used. The Font is then cached under
        /// the key.
        /// </summary>
        private Font GetFont(FontKey fontKey)
        {
            if (!this.fontCache.TryGetValue(fontKey, out Font font))
            {
                // The default value is Regular, which stays in effect if resolution throws before
                // a style is assigned.
                FontStyle fontStyle = default;

                FontFamily fontFamily;
                try
                {
                    CanonicalTypeface typeface = fontKey.Typeface;

                    if (typeface.IsComposite)
                    {
                        fontFamily = GetDeviceFontFamily(typeface.DeviceFontName, out fontStyle);

                        // Unknown device names return null; the style then comes from the typeface
                        // axes, and the family falls back to sans serif below.
                        if (fontFamily == null)
                        {
                            fontStyle = GetFontStyle(typeface.Axes.ToWin32Styles());
                        }
                    }
                    else
                    {
                        // A typeface that is not a glyph typeface makes this cast throw, and the
                        // catch then leads to the sans-serif fallback.
                        fontFamily = GetFontFamily(typeface.FontFamily.Id.BaseUri, ((CanonicalGlyphTypeface)typeface).Win32FontFamily);

                        fontStyle = GetFontStyle(typeface.Axes.ToWin32Styles());
                    }
                }
                catch
                {
                    // Any failure, including errors while loading private font files, yields the
                    // fallback instead of propagating.
                    fontFamily = null;
                }

                if (fontFamily == null)
                {
                    fontFamily = FontFamily.GenericSansSerif;
                }

                // For example, a family with no bold face asked for Bold is created as Regular.
                if (!fontFamily.IsStyleAvailable(fontStyle))
                {
                    // Exact font doesn't exist, so expect issues.
                    fontStyle = FontStyle.Regular;
                }

                // The size is narrowed to float and read in points, the default unit of this Font
                // constructor.
                this.fontCache.Add(fontKey, font = new Font(fontFamily,
                    (float)fontKey.Size,
                    fontStyle));
            }

            return font;
        }

        /// <summary>
        /// Without a base URI the family is looked up by name among installed fonts. With one, the
        /// family's faces are added to the private collection, and the family is then found by name
        /// among all private families. If nothing matches, null is cached and returned, and GetFont
        /// turns that into sans serif.
        /// </summary>
        private FontFamily GetFontFamily(Uri baseUri, CanonicalWin32FontFamily canonicalWin32FontFamily)
        {
            FontFamilyIdentifier key = FontFamilyIdentifier.CreateCanonical(baseUri, canonicalWin32FontFamily.FamilyName);

            if (!this.fontFamilyCache.TryGetValue(key, out FontFamily fontFamily))
            {
                if (baseUri == null)
                {
                    fontFamily = new FontFamily(canonicalWin32FontFamily.FamilyName);
                }
                else
                {
                    if (this.privateFontCollection == null)
                    {
                        this.privateFontCollection = new PrivateFontCollection();
                    }

                    // All four style slots are offered, but AddPrivateFont ignores null and
                    // simulated faces, so only faces with their own font data are loaded.
                    this.AddPrivateFont(canonicalWin32FontFamily[StyleSimulations.None]);
                    this.AddPrivateFont(canonicalWin32FontFamily[StyleSimulations.BoldSimulation]);
                    this.AddPrivateFont(canonicalWin32FontFamily[StyleSimulations.ItalicSimulation]);
                    this.AddPrivateFont(canonicalWin32FontFamily[StyleSimulations.BoldItalicSimulation]);

                    // The collection holds every private family added so far; the first family
                    // whose name equals the requested one wins.
                    foreach (FontFamily ff in this.privateFontCollection.Families)
                    {
                        if (ff.Name == canonicalWin32FontFamily.FamilyName)
                        {
                            fontFamily = ff;
                            break;
                        }
                    }
                }

                this.fontFamilyCache.Add(key, fontFamily);
            }

            return fontFamily;
        }

        /// <summary>
        /// Only these exact values are mapped; None and any other combination give Regular.
        /// </summary>
        private static FontStyle GetFontStyle(StyleSimulations win32Styles) => win32Styles switch
        {
            StyleSimulations.BoldSimulation => FontStyle.Bold,
            StyleSimulations.ItalicSimulation => FontStyle.Italic,
            StyleSimulations.BoldItalicSimulation => FontStyle.Bold | FontStyle.Italic,
            _ => FontStyle.Regular,
        };

        /// <summary>
        /// Maps standard PostScript font names onto generic serif, sans-serif and monospace
        /// families, treating Oblique as Italic. Unknown names return null with Regular.
        /// </summary>
        private static FontFamily GetDeviceFontFamily(string deviceFontName, out FontStyle fontStyle)
        {
            switch (deviceFontName)
            {
                case "Times-Roman":
                    fontStyle = FontStyle.Regular;
                    return FontFamily.GenericSerif;
                case "Times-Bold":
                    fontStyle = FontStyle.Bold;
                    return FontFamily.GenericSerif;
                case "Times-Italic":
                    fontStyle = FontStyle.Italic;
                    return FontFamily.GenericSerif;
                case "Times-BoldItalic":
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                    return FontFamily.GenericSerif;
                case "Helvetica":
                    fontStyle = FontStyle.Regular;
                    return FontFamily.GenericSansSerif;
                case "Helvetica-Bold":
                    fontStyle = FontStyle.Bold;
                    return FontFamily.GenericSansSerif;
                case "Helvetica-Oblique":
                    fontStyle = FontStyle.Italic;
                    return FontFamily.GenericSansSerif;
                case "Helvetica-BoldOblique":
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                    return FontFamily.GenericSansSerif;
                case "Courier":
                    fontStyle = FontStyle.Regular;
                    return FontFamily.GenericMonospace;
                case "Courier-Bold":
                    fontStyle = FontStyle.Bold;
                    return FontFamily.GenericMonospace;
                case "Courier-Oblique":
                    fontStyle = FontStyle.Italic;
                    return FontFamily.GenericMonospace;
                case "Courier-BoldOblique":
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                    return FontFamily.GenericMonospace;
                default:
                    fontStyle = FontStyle.Regular;
                    return null;
            }
        }

        /// <summary>
        /// File URIs are added by local path. Other URIs are read into memory only when memory
        /// fonts are allowed; otherwise the face is silently not loaded.
        /// </summary>
        private void AddPrivateFont(CanonicalGlyphTypeface typeface)
        {
            if (typeface == null
                || typeface.Id.StyleSimulations != StyleSimulations.None)
                return;

            Uri fontUri = typeface.Id.FontUri;

            if (fontUri.IsFile)
            {
                this.privateFontCollection.AddFontFile(fontUri.LocalPath);
            }
            else if (this.CanUseMemoryFonts)
            {
                this.AddPrivateMemoryFont(typeface);
            }
        }

        /// <summary>
        /// Reads the whole font stream into a byte array, pins it and hands its address to the
        /// collection. The handle stays in memoryFonts so the buffer remains fixed and alive until
        /// Dispose frees it.
        /// </summary>
        private void AddPrivateMemoryFont(CanonicalGlyphTypeface typeface)
        {
            byte[] fontData;

            using (Stream fontStream = typeface.GetFontStream())
            {
                fontData = fontStream.ToArray();
            }

            if (this.memoryFonts == null)
            {
                this.memoryFonts = new List<GCHandle>();
            }

            GCHandle gchFontData = GCHandle.Alloc(fontData, GCHandleType.Pinned);
            this.memoryFonts.Add(gchFontData);

            System.IntPtr pointer = gchFontData.AddrOfPinnedObject();
            this.privateFontCollection.AddMemoryFont(pointer, fontData.Length);
        }

        /// <summary>
        /// Fonts are disposed before families and the collection. Family entries may be null, hence
        /// the null-conditional call. Pinned buffers are freed only after the collection is
        /// disposed, and only when memory-font support was queried and found true.
        /// </summary>
        public override void Dispose()
        {
            foreach (Font font in this.fontCache.Values)
            {
                font.Dispose();
            }
            this.fontCache.Clear();

            foreach (FontFamily fontFamily in this.fontFamilyCache.Values)
            {
                fontFamily?.Dispose();
            }
            this.fontFamilyCache.Clear();

            if (this.privateFontCollection != null)
            {
                this.privateFontCollection.Dispose();
                this.privateFontCollection = null;

                if (this.canUseMemoryFonts.IsDefined && this.canUseMemoryFonts.Value)
                {
                    this.DisposePrivateMemoryFonts();
                }
            }
        }

        /// <summary>
        /// Freeing unpins each buffer; nulling the list keeps a repeated Dispose from freeing the
        /// same handles again.
        /// </summary>
        private void DisposePrivateMemoryFonts()
        {
            if (this.memoryFonts != null)
            {
                foreach (GCHandle gchFontData in this.memoryFonts)
                {

                    gchFontData.Free();
                }
                this.memoryFonts = null;
            }
        }


        /// <summary>
        /// Value equality on typeface and exact double size, so sizes 12 and 12.0000001 produce
        /// separate Font instances.
        /// </summary>
        private readonly struct FontKey : IEquatable<FontKey>
        {
            public readonly CanonicalTypeface Typeface;
            public readonly double Size;

            public FontKey(CanonicalTypeface typeface, double size)
            {
                this.Typeface = typeface;
                this.Size = size;
            }

            public override bool Equals(object obj) => obj is FontKey key && Equals(key);

            /// <summary>
            /// Size is compared first because it is the cheaper check.
            /// </summary>
            public bool Equals(FontKey other) => this.Size == other.Size && this.Typeface.Equals(other.Typeface);

            public override int GetHashCode() => HashCode.Combine(this.Typeface.GetHashCode(), this.Size.GetHashCode());

            public override string ToString() => $"Typeface: {this.Typeface}, Size: {this.Size}";
        }
    }
}
