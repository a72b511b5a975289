/*
 * Measures text with System.Drawing fonts. Measure reads runs through MatchRun and fits character
 * runs into the remaining line width with the derived MeasureText. It folds each finished line
 * into a total whose width is the widest line and whose height is the sum of line heights,
 * stopping at the paragraph end. Fonts are cached by face and size. Fonts from URIs go into a
 * private font collection, either from a file path or from pinned memory. Dispose releases fonts,
 * families, the collection and the pinned buffers, in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

internal abstract class TextLayoutBase : TextEngine
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PrivateFontCollection? fontCollection;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<PinnedBuffer>? loadedFonts;

    /// <summary>
    /// Measure uses the returned size, length for how many characters were consumed, and a
    /// lineBreak above 1 to start a new line before the run. It passes 0 as the width for its
    /// line-height sample and whenever maximumWidth is not positive.
    /// </summary>
    protected abstract DoubleSize MeasureText(string text, Font font, double maximumWidth, out int length, out int lineBreak);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<FontKey, Font> fontCache = new();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<CacheKey, FontFamily> fontFamilyCache = new();

    protected TextLayoutBase() { }

    public sealed override DoubleSize Measure(TextRunList textSource, int firstCharIndex, double maximumWidth, FontResolver2 textParagraphProperties)
    {
        double lineWidth = 0;
        double paragraphHeight = 0;

        double widthSum = 0;
        double heightSum = 0;

        bool reading = true;

        while (reading)
        {
            TextRun3 textRun = MatchRun(textSource, firstCharIndex, true, textParagraphProperties);
            RunKind runKind = textRun.GetKind();

            switch (runKind)
            {
                case RunKind.EndOfLine:
                    {
                        // A line that ended with no measured height gets the height of a sample
                        // string in the run's font, so empty lines still add to the total.
                        if (paragraphHeight == 0)
                        {
                            DoubleSize lineHeightEmulation = MeasureText(ResourceStrings.ResolveString(1898437289), CreateFont(new FontKey(FontExtensions.ResolveFont(textRun.GetProperties().GetFontSource()), textRun.GetProperties().GetFontSize())), 0, out _, out _);
                            paragraphHeight = lineHeightEmulation.GetHeight();
                        }

                        UpdateSizes(ref lineWidth, ref paragraphHeight, ref widthSum, ref heightSum);

                        firstCharIndex += textRun.GetLength();
                        break;
                    }
                case RunKind.EndOfParagraph:
                    {
                        if (paragraphHeight == 0)
                        {
                            DoubleSize lineHeightEmulation = MeasureText(ResourceStrings.ResolveString(1898437289), CreateFont(new FontKey(FontExtensions.ResolveFont(textRun.GetProperties().GetFontSource()), textRun.GetProperties().GetFontSize())), 0, out _, out _);
                            paragraphHeight = lineHeightEmulation.GetHeight();
                        }

                        UpdateSizes(ref lineWidth, ref paragraphHeight, ref widthSum, ref heightSum);

                        firstCharIndex += textRun.GetLength();
                        // EndOfParagraph closes the last line and ends the loop, so the result
                        // covers one paragraph.
                        reading = false;
                        break;
                    }
                case RunKind.EmbeddedObject:
                    {
                        // Embedded objects are skipped and add no width or height.
                        firstCharIndex += textRun.GetLength();
                        break;
                    }
                case RunKind.Characters:
                    {
                        RunFormat textRunProperties = textRun.GetProperties();
                        // The run is measured against what is left of the line, maximumWidth -
                        // lineWidth, or against 0 when maximumWidth is zero or negative.
                        DoubleSize runSize = MeasureText(textRun.ToString(), CreateFont(new FontKey(FontExtensions.ResolveFont(textRunProperties.GetFontSource()), textRunProperties.GetFontSize())), maximumWidth > 0 ? maximumWidth - lineWidth : 0, out int runLength, out int textRunLineBreak);

                        // If MeasureText asks for a break before the run and the line already has
                        // content, the line is closed without consuming anything. The next pass
                        // then measures the same run at the start of a new line.
                        if (textRunLineBreak > 1 && lineWidth != 0)
                        {
                            UpdateSizes(ref lineWidth, ref paragraphHeight, ref widthSum, ref heightSum);
                        }
                        else
                        {
                            lineWidth += runSize.GetWidth();
                            if (runSize.GetHeight() > paragraphHeight)
                            {
                                paragraphHeight = runSize.GetHeight();
                            }

                            firstCharIndex += runLength;

                            // Fewer characters fitted than the run holds, so the line wraps, and
                            // the next MatchRun starts at the first character that did not fit.
                            if (runLength < textRun.GetLength())
                            {
                                // Break line.
                                UpdateSizes(ref lineWidth, ref paragraphHeight, ref widthSum, ref heightSum);
                            }
                        }

                        break;
                    }
            }
        }

        return new DoubleSize(widthSum, heightSum);
    }

    private static void UpdateSizes(ref double lineWidth, ref double lineHeight, ref double emptyWidth, ref double emptyHeight)
    {
        // emptyWidth keeps the widest line and emptyHeight sums line heights, then the line
        // counters restart at zero. Example: lines of 50 by 10 and 80 by 12 give a total of 80 by
        // 22.
        if (lineWidth > emptyWidth)
            emptyWidth = lineWidth;

        lineWidth = 0;
        emptyHeight += lineHeight;
        lineHeight = 0;
    }

    private Font CreateFont(FontKey key)
    {
        // Fonts are cached per face and exact size, so repeated runs share one Font, which is
        // disposed in Dispose.
        if (!fontCache.TryGetValue(key, out Font? font))
        {
            FontFamily? fontFamily;
            FontStyle style = FontStyle.Regular;

            try
            {
                FaceSource faceSource = key.Face;

                // A generic face maps by name to a GDI+ generic family and style. An unknown name
                // yields null; the style then comes from the typeface simulation, and the family
                // falls back to sans serif below.
                if (faceSource.IsGeneric())
                {
                    fontFamily = GetGenericFontFamily(faceSource.GetGenericName(), out style);
                    if (fontFamily is null)
                    {
                        style = CreateFontStyle(faceSource.GetTypeface().GetSimulation());
                    }
                }
                else
                {
                    fontFamily = CreateFontFamily(faceSource.GetFamily().GetLocation().GetUri(), ((CacheEntry)(object)faceSource).GetResourceSet());
                    style = CreateFontStyle(faceSource.GetTypeface().GetSimulation());
                }
            }
            catch
            {
                // Any exception while resolving the family, including a failed cast to CacheEntry,
                // is swallowed and leads to the sans serif fallback.
                fontFamily = null;
            }

            if (fontFamily is null)
            {
                fontFamily = FontFamily.GenericSansSerif;
            }

            // A family lacking the chosen style gets Regular, because the Font constructor throws
            // for a style the family does not support.
            if (!fontFamily.IsStyleAvailable(style))
            {
                style = FontStyle.Regular;
            }

            fontCache.Add(key, font = new Font(fontFamily, (float)key.Size, style));
        }

        return font;
    }

    private FontFamily? CreateFontFamily(Uri uri, NamedResourceSet resourceSet)
    {
        // The key combines the URI and the resource set name, so the same name from different
        // locations is cached separately.
        CacheKey fontSource = CacheKey.Create(uri, resourceSet.GetName());

        if (!fontFamilyCache.TryGetValue(fontSource, out FontFamily? value))
        {
            // Without a URI, the name is looked up among installed families. An unknown name makes
            // the FontFamily constructor throw; CreateFont catches that, and nothing is cached
            // here.
            if (uri is null)
            {
                value = new FontFamily(resourceSet.GetName());
            }
            else
            {
                if (fontCollection is null)
                {
                    fontCollection = new PrivateFontCollection();
                }

                // Each of the four simulation variants is registered when present. The collection
                // is then searched for a family whose name equals the resource set name; if none
                // matches, null is cached.
                RegisterFont(resourceSet[FontSimulation.None]);
                RegisterFont(resourceSet[FontSimulation.BoldSimulation]);
                RegisterFont(resourceSet[FontSimulation.ItalicSimulation]);
                RegisterFont(resourceSet[FontSimulation.BoldItalicSimulation]);

                foreach (FontFamily item in fontCollection.Families)
                {
                    if (item.Name == resourceSet.GetName())
                    {
                        value = item;
                        break;
                    }
                }
            }

            fontFamilyCache.Add(fontSource, value);
        }

        return value;
    }

    private static FontStyle CreateFontStyle(FontSimulation style)
    {
        // Any simulation other than the three listed, including None, maps to Regular.
        return style switch
        {
            FontSimulation.BoldSimulation => FontStyle.Bold,
            FontSimulation.ItalicSimulation => FontStyle.Italic,
            FontSimulation.BoldItalicSimulation => FontStyle.Bold | FontStyle.Italic,
            _ => FontStyle.Regular,
        };
    }

    private static FontFamily? GetGenericFontFamily(string genericFontSource, out FontStyle fontStyle)
    {
        // Each known generic name selects a serif, sans serif or monospace generic family with one
        // of four styles. Anything else returns null with Regular.
        if (genericFontSource == ResourceStrings.ResolveString(1898200924))
        {
            fontStyle = FontStyle.Regular;
            return FontFamily.GenericSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898200910))
        {
            fontStyle = FontStyle.Bold;
            return FontFamily.GenericSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898200959))
        {
            fontStyle = FontStyle.Italic;
            return FontFamily.GenericSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898200981))
        {
            fontStyle = FontStyle.Bold | FontStyle.Italic;
            return FontFamily.GenericSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898330733))
        {
            fontStyle = FontStyle.Regular;
            return FontFamily.GenericSansSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898201020))
        {
            fontStyle = FontStyle.Bold;
            return FontFamily.GenericSansSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898201001))
        {
            fontStyle = FontStyle.Italic;
            return FontFamily.GenericSansSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898201041))
        {
            fontStyle = FontStyle.Bold | FontStyle.Italic;
            return FontFamily.GenericSansSerif;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898201077))
        {
            fontStyle = FontStyle.Regular;
            return FontFamily.GenericMonospace;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898200938))
        {
            fontStyle = FontStyle.Bold;
            return FontFamily.GenericMonospace;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898201067))
        {
            fontStyle = FontStyle.Italic;
            return FontFamily.GenericMonospace;
        }
        if (genericFontSource == ResourceStrings.ResolveString(1898200081))
        {
            fontStyle = FontStyle.Bold | FontStyle.Italic;
            return FontFamily.GenericMonospace;
        }

        fontStyle = FontStyle.Regular;
        return null;
    }

    private void RegisterFont(CacheEntry? fontFile)
    {
        // Null entries, and font files whose kind is not the default value, are skipped.
        if (fontFile == null || fontFile.GetFontFile().GetKind() != default)
        {
            return;
        }

        Uri uri = fontFile.GetFontFile().GetUri();

        // File URIs are added by local path. Other URIs are read fully into memory, pinned, added
        // as memory fonts, and their buffers are kept in loadedFonts.
        if (uri.IsFile)
        {
            fontCollection!.AddFontFile(uri.LocalPath);
        }
        else
        {
            byte[] fontBytes;

            using (Stream content = fontFile.OpenStream())
                fontBytes = StreamExtensions3.ReadAllBytes(content);

            loadedFonts ??= new();
            PinnedBuffer buffer = new PinnedBuffer((object)fontBytes);

            loadedFonts.Add(buffer);
            fontCollection!.AddMemoryFont(buffer.GetAddress(), fontBytes.Length);
        }
    }

    public override void Dispose()
    {
        // Fonts are released first, then families (null ones skipped), then the collection. The
        // pinned buffers go last, after the collection holding their addresses is gone.
        foreach (Font font in fontCache.Values)
        {
            font.Dispose();
        }
        fontCache.Clear();

        foreach (var fontFamily in fontFamilyCache.Values)
        {
            fontFamily?.Dispose();
        }
        fontFamilyCache.Clear();

        if (fontCollection is not null)
        {
            fontCollection.Dispose();
            fontCollection = null;

            if (loadedFonts is not null)
            {
                foreach (PinnedBuffer item in loadedFonts)
                {
                    item.Dispose();
                }

                loadedFonts = null;
            }
        }
    }

    private readonly struct FontKey : IEquatable<FontKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly FaceSource Face;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double Size;

        public FontKey(FaceSource face, double size)
        {
            Face = face;
            Size = size;
        }

        public override bool Equals(object? obj)
        {
            return obj is FontKey key && Equals(key);
        }

        public bool Equals(FontKey other)
        {
            // Equality needs the exact same double size and an equal face. GetHashCode combines
            // the same two parts, so equal keys hash alike.
            return Size == other.Size &&
                   Face.Equals(other.Face);
        }

        public override int GetHashCode() => HashCode.Combine(Face.GetHashCode(), Size.GetHashCode());
        public override string ToString() => string.Format(null, ResourceStrings.ResolveString(1898200893), Face, Size);
    }
}
