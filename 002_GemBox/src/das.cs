/*
 * Holds two separate pieces: a decoder for PBM, PGM and PPM headers, and a reader plus matchers
 * for three formats of a contextual glyph lookup subtable. GlyphImageDecoder.Decode calls
 * ReadHeader, which parses the magic pair, the width, the height and, except for bilevel images,
 * the maximum sample value into instance fields. The decoded result is built from those fields, so
 * ReadHeader must run before any getter is meaningful. ChainContextReader reads a format number at
 * the subtable offset and hands the reader to the matching class. Each class's TryApply checks the
 * glyph at index against its coverage data and, on a match, runs its lookups through
 * GlyphHelpers.ApplyLookups.
 */
using System;
using System.IO;
using System.Threading;

/// <summary>
/// Provides an image decoder that decodes PBM, PGM and PPM images.
/// </summary>
internal sealed partial class GlyphImageDecoder : IPdfImageDecoder
{
    /// <summary>
    /// Largest sample value declared in the header, from 1 to 65535. It is read only for grayscale
    /// and RGB; bilevel headers leave it untouched.
    /// </summary>
    private int maxValue;

    private readonly ImageCache options;

    private ColorMode colorMode;

    private ColorSpace3 dimensions;

    private SampleFormat sampleFormat;

    private PnmEncoding encoding;

    private HuffmanTableSet palette;

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphImageDecoder" /> class.
    /// </summary>
    /// <param name="options">The options.</param>
    public GlyphImageDecoder(ImageCache options)
    {
        this.options = options ?? ImageCache.GetDefault();
    }

    /// <summary>
    /// Gets the options.
    /// </summary>
    /// <value>The options.</value>
    public ImageCache Options() => this.options;

    /// <summary>
    /// Gets the color mode of image samples.
    /// </summary>
    /// <value>The color mode.</value>
    public ColorMode ColorMode2()
    {
        return this.colorMode;
    }

    private void SetColorMode(ColorMode value)
    {
        this.colorMode = value;
    }

    /// <summary>
    /// Gets the image dimensions.
    /// </summary>
    /// <value>The dimensions.</value>
    public ColorSpace3 Dimensions2()
    {
        return this.dimensions;
    }

    private void SetDimensions(
        ColorSpace3 value)
    {
        this.dimensions = value;
    }

    /// <summary>
    /// Gets the sample depth.
    /// </summary>
    /// <value>
    /// The sample depth.
    /// </value>
    public SampleFormat SampleDepth2()
    {
        return this.sampleFormat;
    }

    private void SetSampleDepth(
        SampleFormat value)
    {
        this.sampleFormat = value;
    }

    /// <summary>
    /// Gets the encoding of image samples.
    /// </summary>
    /// <value>The encoding.</value>
    public PnmEncoding Encoding2()
    {
        return this.encoding;
    }

    private void SetEncoding(PnmEncoding value)
    {
        this.encoding = value;
    }

    /// <summary>
    /// Gets the palette.
    /// </summary>
    /// <value>The palette.</value>
    public HuffmanTableSet Palette2()
    {
        return this.palette;
    }

    private void SetPalette(HuffmanTableSet value)
    {
        this.palette = value;
    }

    ColorSpace3 IPdfImageDecoder.GetDimensions() => this.Dimensions2();

    private bool NeedsScaling()
    {
        // Bilevel samples never need scaling. Other samples already span a full 8-bit or 16-bit
        // range only when maxValue is exactly 255 or 65535, so a maxValue of 100 or 1023 needs
        // scaling.
        if (this.ColorMode2() != ColorMode.BlackAndWhite)
        {
            int value = this.maxValue;
            return value != 255 && value != ushort.MaxValue;
        }
        return false;
    }

    /// <summary>
    /// Decodes specified image stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Decoded image.</returns>
    public ImportResult Decode(PooledReadStream stream, CancellationToken cancellationToken)
    {
        // The header must be read first, because the layout, width, height and palette passed on
        // are the values ReadHeader just stored. Only SampleFormat.Short gets 16 bits, so bilevel
        // and byte images both get an 8-bit layout.
        this.ReadHeader(stream);
        return new DecodedImage(
            new SampleLayout(this.SampleDepth2() == SampleFormat.Short ? 16 : 8),
            this.Dimensions2().GetWidth(), this.Dimensions2().GetHeight(), this.Palette2());
    }

    /// <summary>
    /// Reads header information from PBM, PGM and PPM data.
    /// </summary>
    /// <param name="stream">The stream.</param>
    private void ReadHeader(PooledReadStream stream)
    {
        Span<byte> buffer = stackalloc byte[2];
        // The first two bytes must be 'P' followed by a digit. A short read or any other first
        // byte is rejected before anything else is parsed.
        if (stream.Read(buffer) != 2 || buffer[0] != 'P')
            throw new ProcessingException2(ResourceStrings.ResolveString(1898404908));

        // Digits 1 to 3 are the plain forms and 4 to 6 the binary forms of bilevel, grayscale and
        // RGB, in that order. Any other digit is rejected.
        switch ((char)buffer[1])
        {
            case '1':
                this.SetColorMode(ColorMode.BlackAndWhite);
                this.SetEncoding(PnmEncoding.Plain);
                break;
            case '2':
                this.SetColorMode(ColorMode.Grayscale);
                this.SetEncoding(PnmEncoding.Plain);
                break;
            case '3':
                this.SetColorMode(ColorMode.Rgb);
                this.SetEncoding(PnmEncoding.Plain);
                break;
            case '4':
                this.SetColorMode(ColorMode.BlackAndWhite);
                this.SetEncoding(PnmEncoding.Binary);
                break;
            case '5':
                this.SetColorMode(ColorMode.Grayscale);
                this.SetEncoding(PnmEncoding.Binary);
                break;
            case '6':
                this.SetColorMode(ColorMode.Rgb);
                this.SetEncoding(PnmEncoding.Binary);
                break;
            default:
                throw new ProcessingException2(ResourceStrings.ResolveString(1898404941));
        }

        int width = 0, height = 0;
        // Width and height must each be preceded by whitespace, and the height must be followed by
        // whitespace. The chain stops at the first failing read.
        if (!ByteStreamExtensions.SkipWhitespace(stream)
            || !ByteStreamExtensions.TryReadInt(
                    stream, out width) // Width.
            || !ByteStreamExtensions.SkipWhitespace(stream)
            || !ByteStreamExtensions.TryReadInt(
                    stream, out height) // Height.
            || !ByteStreamExtensions.SkipWhitespace(stream))
        {
            ThrowFormatError();
        }

        // Zero or negative sizes are rejected even though they parsed as integers.
        if (width <= 0 || height <= 0)
            ThrowFormatError();

        if (this.ColorMode2() != ColorMode.BlackAndWhite)
        {
            if (!ByteStreamExtensions.TryReadInt(
                    stream, out this.maxValue)) // MaxValue.
            {
                ThrowFormatError();
            }

            // maxValue must be 1 to 65535, and samples take two bytes above 255. For example, 1023
            // gives Short and 255 gives Byte.
            if (this.maxValue <= 0 || this.maxValue > ushort.MaxValue)
                ThrowFormatError();

            if (this.maxValue > 255)
                this.SetSampleDepth(SampleFormat.Short);
            else
                this.SetSampleDepth(SampleFormat.Byte);

            // Unlike the earlier skips, the result of this skip is not checked.
            ByteStreamExtensions.SkipWhitespace(stream);
        }
        else
        {
            // Bilevel images have no maximum-value field and are read as one-bit samples.
            this.SetSampleDepth(SampleFormat.Bit);
        }

        this.SetDimensions(new ColorSpace3(width, height));
        // A fresh palette object is created for each header. The parsed encoding, color mode and
        // sample format are recorded on its info after all the setters above have run.
        this.SetPalette(new HuffmanTableSet());
        PaletteInfo info =
            TableWriter.GetInfo(this.Palette2());
        info.SetEncoding(this.Encoding2());
        info.SetColorMode(this.ColorMode2());
        info.SetSampleFormat(this.SampleDepth2());
    }

    private void ReadPixels<TPixel>(PooledReadStream stream, ImageBuffer<TPixel> image)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        // Binary (P4 to P6) and plain (P1 to P3) data use separate converters, and both receive
        // the options, color mode and sample depth read from the header.
        if (this.Encoding2() == PnmEncoding.Binary)
        {
            BinaryPixelConverter.Convert<TPixel>(
                this.Options(), image, stream, this.ColorMode2(), this.SampleDepth2());
        }
        else
        {
            PixelConverter.Convert<TPixel>(
                this.Options(), image, stream, this.ColorMode2(), this.SampleDepth2());
        }
    }

    /// <summary>
    /// Scales the samples of the specified frame to the full range of the sample format.
    /// </summary>
    /// <typeparam name="TPixel">The type of the pixel.</typeparam>
    /// <param name="frame">The frame.</param>
    private void ScalePixels<TPixel>(ImageFrame<TPixel> frame)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        ScaleContext<TPixel> scaleContext = new ScaleContext<TPixel>();
        // The factor stretches maxValue to the top of the sample format. For example, maxValue 15
        // with Byte samples gives 255 / 15 = 17, and 1023 with Short samples gives 65535 / 1023,
        // about 64.06.
        int maxColorValue = this.SampleDepth2() == SampleFormat.Short ? 0xFFFF : 0xFF;
        scaleContext.Scale = maxColorValue / (float)this.maxValue;
        ImageExtensions2.ApplyInPlace<TPixel>(frame,
            new Action<IGraphicsBuilder>(scaleContext.Apply));
    }

    internal static void ThrowFormatError()
    {
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405014));
    }
}

internal static class ChainContextReader
{
    public static LookupSubtable ReadChainContext(ByteReader reader, long offset, ParseContext2 context)
    {
        // Every format starts with a 16-bit format number at the subtable offset, and each reader
        // is given that same start offset.
        reader.Seek(offset, SeekOrigin.Begin);
        ushort format = reader.ReadUInt16();
        LookupSubtable subtable;
        switch (format)
        {
            case 1:
                subtable = SimpleChainRule.Read(reader, offset, context);
                break;
            case 2:
                subtable = ClassChainRule.Read(reader, offset, context);
                break;
            case 3:
                subtable = CoverageChainRule.Read(reader, offset, context);
                break;
            // An unrecognised format yields an EmptySubtable rather than throwing.
            default:
                subtable = new EmptySubtable();
                break;
        }

        return subtable;
    }

    internal sealed class SimpleChainRule : LookupSubtable
    {
        private readonly CharacterMapBase coverage;

        private readonly Font2[] ruleSets;

        public SimpleChainRule(
            CharacterMapBase coverage,
            Font2[] ruleSets,
            ParseContext2 context)
            : base(context)
        {
            this.ruleSets = ruleSets;
            this.coverage = coverage;
        }

        public static ChainContextReader.SimpleChainRule Read(
            ByteReader reader, long offset, ParseContext2 context)
        {
            Font2[] ruleSets = CMapParser.ReadSimpleRules(reader, offset, out CharacterMapBase coverage);
            return new ChainContextReader.SimpleChainRule(coverage, ruleSets, context);
        }

        public override bool TryApply(
            ShapingContext context,
            GlyphLayout layout,
            AnnotationCollection glyphs,
            FourCharCode feature,
            int index,
            int count)
        {
            // A glyph id of 0 returns false at once. Otherwise the glyph's position in coverage
            // selects the rule set, so ruleSets is indexed in coverage order.
            ushort glyphId = glyphs[index].GetGlyphId();
            if (glyphId == 0)
                return false;
            int coverageIndex = this.coverage.IndexOf(glyphId);
            if (coverageIndex <= -1)
                return false;

            Font2 ruleSet = this.ruleSets[coverageIndex];
            int maxLength;
            MarkContext matchContext =
                new MarkContext(context, glyphs, index, this.GetContext());

            foreach (ClassSet rule in ruleSet.GetRules())
            {
                // Rules are matched from the glyph after the current one (offset 1), so a rule
                // fits only if its length is at most count - 1. With count 3, a two-glyph rule is
                // tried and a three-glyph rule is skipped. The first matching rule wins, and its
                // ApplyLookups result is returned.
                maxLength = count - 1;
                if (rule.GetCoverage().Length <= maxLength
                    && GlyphHelpers.MatchCodes(matchContext, 1, rule.GetCoverage()))
                {
                    return GlyphHelpers.ApplyLookups(context, layout, feature,
                        this.GetContext(), rule.GetSubtables(), glyphs, index, count);
                }
            }

            return false;
        }
    }

    internal sealed class ClassChainRule : LookupSubtable
    {
        private readonly CharacterMapBase coverage;

        private readonly ImageSegment classDefinition;

        private readonly CMapSection[] ruleSets;

        public ClassChainRule(
            CharacterMapBase coverage,
            ImageSegment classDefinition,
            CMapSection[] ruleSets,
            ParseContext2 context)
            : base(context)
        {
            this.coverage = coverage;
            this.classDefinition = classDefinition;
            this.ruleSets = ruleSets;
        }

        public static ChainContextReader.ClassChainRule Read(
            ByteReader reader,
            long offset,
            ParseContext2 context)
        {
            ImageSegment classDefinition;
            CMapSection[] ruleSets;
            return new ChainContextReader.ClassChainRule(
                CMapParser.ReadClassRules(reader, offset, out classDefinition, out ruleSets),
                classDefinition, ruleSets, context);
        }

        public override bool TryApply(
            ShapingContext context,
            GlyphLayout layout,
            AnnotationCollection glyphs,
            FourCharCode feature,
            int index,
            int count)
        {
            ushort glyphId = glyphs[index].GetGlyphId();
            if (glyphId == 0)
                return false;
            // The glyph must be in coverage, but the rule set is chosen by its class from
            // classDefinition, not by its coverage index. A negative class returns false.
            if (this.coverage.IndexOf(glyphId) < 0)
                return false;
            int glyphClass = this.classDefinition.GetKind(glyphId);
            if (glyphClass < 0)
                return false;

            CMapSection ruleSet = this.ruleSets[glyphClass];
            int maxLength;
            MarkContext matchContext =
                new MarkContext(context, glyphs, index, this.GetContext());

            foreach (CMapRange rule in ruleSet.GetRules())
            {
                maxLength = count - 1;
                // Input classes are compared from the second glyph on, through the same class
                // definition. The same length limit and first-match rule apply as in the simple
                // format.
                if (rule.GetInputClasses().Length <= maxLength
                    && GlyphHelpers.MatchMappedCodes(matchContext, 1, rule.GetInputClasses(),
                        this.classDefinition))
                {
                    return GlyphHelpers.ApplyLookups(context, layout, feature,
                        this.GetContext(), rule.GetSubtables(), glyphs, index, count);
                }
            }

            return false;
        }
    }

    internal sealed class CoverageChainRule : LookupSubtable
    {
        private readonly CharacterMapBase[] coverages;

        private readonly UShortPair[] lookupRecords;

        public CoverageChainRule(
            CharacterMapBase[] coverages,
            UShortPair[] lookupRecords,
            ParseContext2 context)
            : base(context)
        {
            this.coverages = coverages;
            this.lookupRecords = lookupRecords;
        }

        public static ChainContextReader.CoverageChainRule Read(
            ByteReader reader, long offset, ParseContext2 context)
        {
            UShortPair[] lookupRecords =
                CMapParser.ReadCoverageRules(reader, offset, out CharacterMapBase[] coverages);
            return new ChainContextReader.CoverageChainRule(coverages, lookupRecords, context);
        }

        public override bool TryApply(
            ShapingContext context,
            GlyphLayout layout,
            AnnotationCollection glyphs,
            FourCharCode feature,
            int index,
            int count)
        {
            if (glyphs[index].GetGlyphId() == 0)
                return false;
            // The coverages are matched starting at offset 0, so the current glyph is included.
            // One lookup-record list is applied when they all match.
            if (!GlyphHelpers.MatchClasses(new MarkContext(
                    context, glyphs, index, this.GetContext()),
                this.coverages, 0))
            {
                return false;
            }

            return GlyphHelpers.ApplyLookups(context, layout, feature,
                this.GetContext(), this.lookupRecords, glyphs, index, count);
        }
    }
}
