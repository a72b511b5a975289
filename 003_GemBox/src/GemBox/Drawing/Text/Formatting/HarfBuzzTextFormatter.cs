/*
 * Shapes paragraph text with HarfBuzz and writes the resulting glyphs, advances, offsets and
 * character-to-glyph map into GlyphRunBuffer. Fonts that have a device font fall back to the base
 * formatter. ShapeText reads font, language and direction from GlyphRunBuffer.Properties and
 * splits the requested range into script spans. For each span it fills the reused HarfBuzz buffer,
 * gathers features for each group of equal typography features and shapes with the font's HarfBuzz
 * font. It then appends the glyphs in logical order, maps characters to glyphs through clusters
 * and clears the buffer. Results from successive spans accumulate in GlyphRunBuffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.Drawing.Legacy;
using HarfBuzzSharp;

namespace GemBox.Drawing.Text.Formatting;

internal sealed class HarfBuzzTextFormatter : DefaultTextFormatter
{
    /// <summary>
    /// Reused for every span: ClearContents empties it after each shaping, and Dispose releases it.
    /// </summary>
    private readonly HarfBuzzSharp.Buffer buffer = new();
    /// <summary>
    /// Backing list returned by GetFeatures; each call clears and refills it, so a result is valid
    /// only until the next call.
    /// </summary>
    private readonly ArrayList<Feature> featureBuilder = new();

    public override TextFormattingMode Mode => TextFormattingMode.HarfBuzz;

    private static readonly UnicodeFunctions unicodeFunctions = UnicodeFunctions.Default;

    protected override void ShapeText(TextParagraph paragraph, int offsetToFirstChar, int length)
    {
        var properties = GlyphRunBuffer.Properties;
        var props = properties.Font;
        var font = props.Face;
        // Device fonts are shaped by the base formatter instead of HarfBuzz.
        if (font.DeviceFont is not null)
        {
            base.ShapeText(paragraph, offsetToFirstChar, length);
            return;
        }

        // With bold simulation, each glyph that advances is widened by a per-glyph increment taken
        // from the face.
        var isBoldSimulated = font.Typeface.IsBoldSimulated;
        var harfBuzzDirection = properties.FlowDirection == FlowDirection.LeftToRight ? Direction.LeftToRight : Direction.RightToLeft;
        var harfBuzzLanguage = properties.Language.GetHarfBuzz();
        string text = paragraph.Text;
        // Counts the glyphs emitted by earlier spans. It is the first glyph index for this span's
        // character map, because GlyphRunBuffer numbers glyphs across all spans.
        int charactersAccountedFor = 0;
        foreach (var span in new ScriptEnumerator(text, offsetToFirstChar, length))
        {
            buffer.Direction = harfBuzzDirection;
            buffer.Script = span.Value;
            buffer.Language = harfBuzzLanguage;
            buffer.Flags = BufferFlags.Default;
            // BeginningOfText tells HarfBuzz that no text precedes the span, which affects
            // context-sensitive shaping at its start.
            if (offsetToFirstChar == 0)
                buffer.Flags |= BufferFlags.BeginningOfText;
            if (offsetToFirstChar + span.Length == text.Length - 1)
                buffer.Flags |= BufferFlags.EndOfText;
            // HarfBuzz receives the whole string with the span as the item, so the surrounding
            // text serves as context and cluster values are absolute indices into text. For that
            // reason the cluster enumerators take the absolute end offset.
            buffer.AddUtf16(text, offsetToFirstChar, span.Length);

            // Feature ranges use the same absolute character offsets as the clusters.
            var features = GetFeatures(paragraph, offsetToFirstChar, span.Length);
            props.GetHarfBuzz().Shape(buffer, features, null);

            var glyphInfoSpan = buffer.GetGlyphInfoSpan();
            var glyphPositionSpan = buffer.GetGlyphPositionSpan();
            int glyphCount = glyphInfoSpan.Length;
            // Room for this span's glyphs and characters is ensured before the per-item adds
            // below.
            GlyphRunBuffer.EnsureGlyphCapacity(glyphCount);
            GlyphRunBuffer.EnsureCharacterCapacity(span.Length);
            if (harfBuzzDirection == Direction.LeftToRight)
            {
                for (int glyph = 0; glyph < glyphCount; glyph++)
                {
                    ref readonly var glyphInfo = ref glyphInfoSpan[glyph];
                    var glyphPosition = glyphPositionSpan[glyph];
                    int glyphIndex = (int) glyphInfo.Codepoint;
                    int advanceWidth = glyphPosition.XAdvance;
                    // Only glyphs that advance get the bold increment, so zero-width marks keep a
                    // zero advance.
                    if (isBoldSimulated && advanceWidth != 0)
                        advanceWidth += font.BoldSimulationAdvanceIncrement[glyphIndex];

                    // HarfBuzz glyph flags are narrowed to their low byte to form GlyphFlags.
                    GlyphRunBuffer.AddGlyphUnsafe(glyphIndex, advanceWidth, new((int) glyphPosition.XOffset, (int) glyphPosition.YOffset), (GlyphFlags) (byte) glyphInfo.GlyphFlags);
                }

                // When the clusters are simple, all characters of the span are added in one call;
                // otherwise each character is mapped cluster by cluster.
                var clusterEnumerator = new ClusterEnumerator(glyphInfoSpan, offsetToFirstChar + span.Length);
                if (clusterEnumerator.IsSimple())
                    GlyphRunBuffer.AddCharacters(text, offsetToFirstChar, span.Length, charactersAccountedFor);
                else
                {
                    int glyph = charactersAccountedFor;
                    int character = offsetToFirstChar;
                    while (clusterEnumerator.MoveNext())
                    {
                        var cluster = clusterEnumerator.Current;
                        // Every character of a cluster maps to the cluster's first glyph. For
                        // example, two characters shaped into one ligature glyph g both map to g,
                        // and the next cluster starts at g + 1.
                        for (int i = 0; i < cluster.CharCount; i++)
                            GlyphRunBuffer.AddCharacterUnsafe(text[character + i], glyph);

                        glyph += cluster.GlyphCount;
                        character += cluster.CharCount;
                    }
                }
            }
            else
            {
                // HarfBuzz returns right-to-left glyphs in visual order, so walking backwards
                // stores them in logical order.
                for (int glyph = glyphInfoSpan.Length - 1; glyph >= 0; glyph--)
                {
                    ref readonly var glyphInfo = ref glyphInfoSpan[glyph];
                    var glyphPosition = glyphPositionSpan[glyph];
                    int glyphIndex = (int) glyphInfo.Codepoint;
                    int advanceWidth = glyphPosition.XAdvance;
                    if (isBoldSimulated && advanceWidth != 0)
                        advanceWidth += font.BoldSimulationAdvanceIncrement[glyphIndex];

                    // The horizontal offset is negated for right-to-left placement.
                    GlyphRunBuffer.AddGlyphUnsafe(glyphIndex, advanceWidth, new(-(int) glyphPosition.XOffset, (int) glyphPosition.YOffset), (GlyphFlags) (byte) glyphInfo.GlyphFlags);
                }

                // This enumerator starts at the last glyph, matching the reversed order of the
                // glyph infos.
                var clusterEnumerator = new RightToLeftClusterEnumerator(glyphInfoSpan, offsetToFirstChar + span.Length);
                if (clusterEnumerator.IsSimple())
                    GlyphRunBuffer.AddCharacters(text, offsetToFirstChar, span.Length, charactersAccountedFor);
                else
                {
                    int glyph = charactersAccountedFor;
                    int character = offsetToFirstChar;
                    while (clusterEnumerator.MoveNext())
                    {
                        var cluster = clusterEnumerator.Current;
                        for (int i = 0; i < cluster.CharCount; i++)
                            GlyphRunBuffer.AddCharacterUnsafe(text[character + i], glyph);

                        glyph += cluster.GlyphCount;
                        character += cluster.CharCount;
                    }
                }
            }

            // Empties the buffer for the next span; direction, script, language and flags are
            // assigned again at the top of the loop.
            buffer.ClearContents();

            offsetToFirstChar += span.Length;
            charactersAccountedFor += glyphCount;
        }
    }

    public override void Dispose()
    {
        // Releases the reused HarfBuzz buffer and asks GlyphRunBuffer to reset its HarfBuzz state.
        buffer.Dispose();
        GlyphRunBuffer.ResetHarfBuzz();
    }

    /// <summary>
    /// Builds one HarfBuzz feature for each typography feature, covering the absolute character
    /// range of the span it came from. For example, spans of 3 and 5 characters starting at offset
    /// 10 give the ranges [10, 13) and [13, 18).
    /// </summary>
    private IReadOnlyList<Feature> GetFeatures(TextParagraph paragraph, int offsetToFirstChar, int length)
    {
        featureBuilder.Clear();
        foreach (var span in new TypographyFeaturesEnumerator(paragraph, offsetToFirstChar, length))
        {
            uint start = (uint) offsetToFirstChar;
            uint end = start + (uint) span.Length;
            foreach (var item in span.Value)
                featureBuilder.Add(new Feature((Tag) (uint) item.Tag, item.Value, start, end));

            offsetToFirstChar += span.Length;
        }

        return featureBuilder;
    }

    /// <summary>
    /// Avoids allocation: GetEnumerator returns a copy of this struct, and foreach advances that
    /// copy.
    /// </summary>
    private struct ScriptEnumerator : IEnumerable<TextSpan<Script>>, IEnumerator<TextSpan<Script>>
    {
        private readonly string text;
        private readonly int offsetToFirstChar;
        private readonly int offsetToAfterLastChar;
        private TextSpan<Script> current;
        private int offsetToNextChar;

        public ScriptEnumerator(string text, int offsetToFirstChar, int length)
        {
            this.text = text;
            this.offsetToFirstChar = offsetToFirstChar;
            offsetToAfterLastChar = offsetToFirstChar + length;
            current = default;
            offsetToNextChar = this.offsetToFirstChar;
        }

        public ScriptEnumerator GetEnumerator() => this;

        public TextSpan<Script> Current => current;

        /// <summary>
        /// A span takes its script from its first code point with a real script, and any leading
        /// Inherited or Common characters join it. Following characters stay in the span while
        /// their script matches or is Inherited or Common. For example, "12 abc" followed by Hebrew
        /// gives a 6-character Latin span, because the digits and the space take the script of 'a'.
        /// </summary>
        public bool MoveNext()
        {
            if (offsetToNextChar >= offsetToAfterLastChar)
            {
                current = default;
                return false;
            }

            int offsetToFirstCharInSpan = offsetToNextChar;

            // Skip Inherited and Common characters at the beginning.
            int codepoint;
            int charCount;
            bool codepointValid;
            Script script;
            while (true)
            {
                codepoint = text.GetCodePoint(offsetToNextChar, out charCount, out codepointValid);
                // Invalid code points count as Inherited, so they join the neighbouring span.
                script = codepointValid ? unicodeFunctions.GetScript(codepoint) : Script.Inherited;
                offsetToNextChar += charCount;

                if (!(script.Equals(Script.Inherited) || script.Equals(Script.Common)))
                    break;

                // A range made only of Inherited and Common characters ends here as a single span.
                if (offsetToNextChar >= offsetToAfterLastChar)
                    break;
            }

            // Find span with the same script.
            while (offsetToNextChar < offsetToAfterLastChar)
            {
                codepoint = text.GetCodePoint(offsetToNextChar, out charCount, out codepointValid);
                var currentScript = codepointValid ? unicodeFunctions.GetScript(codepoint) : Script.Inherited;

                if (!currentScript.Equals(script) && !currentScript.Equals(Script.Inherited) && !currentScript.Equals(Script.Common))
                    break;

                offsetToNextChar += charCount;
            }

            // A span with no real script is reported as Common rather than Inherited.
            if (script.Equals(Script.Inherited))
                script = Script.Common;

            current = new(offsetToNextChar - offsetToFirstCharInSpan, script);
            return true;
        }

        IEnumerator<TextSpan<Script>> IEnumerable<TextSpan<Script>>.GetEnumerator() => this;
        IEnumerator IEnumerable.GetEnumerator() => this;
        object IEnumerator.Current => current;

        void IEnumerator.Reset()
        {
            current = default;
            offsetToNextChar = offsetToFirstChar;
        }

        void IDisposable.Dispose()
        {
            // Do nothing
        }
    }

    /// <summary>
    /// Groups consecutive text runs whose TypographyFeatures are equal, so that each span yields
    /// one set of HarfBuzz features.
    /// </summary>
    private struct TypographyFeaturesEnumerator : IEnumerable<TextSpan<TypographyFeatures>>, IEnumerator<TextSpan<TypographyFeatures>>
    {
        private readonly TextParagraph paragraph;
        private readonly int offsetToFirstChar;
        private readonly int offsetToAfterLastChar;
        private TextSpan<TypographyFeatures> current;
        private int offsetToNextChar;

        public TypographyFeaturesEnumerator(TextParagraph paragraph, int offsetToFirstChar, int length)
        {
            this.paragraph = paragraph;
            this.offsetToFirstChar = offsetToFirstChar;
            offsetToAfterLastChar = offsetToFirstChar + length;
            current = default;
            offsetToNextChar = this.offsetToFirstChar;
        }

        public TypographyFeaturesEnumerator GetEnumerator() => this;

        public TextSpan<TypographyFeatures> Current => current;

        public bool MoveNext()
        {
            if (offsetToNextChar >= offsetToAfterLastChar)
            {
                current = default;
                return false;
            }

            int offsetToFirstCharInSpan = offsetToNextChar;

            // Find text run.
            var textRun = paragraph.GetTextRun(offsetToNextChar);
            var typographyFeatures = textRun.Properties.TypographyFeatures;
            offsetToNextChar += textRun.Length;

            // Find span with the same run.
            while (offsetToNextChar < offsetToAfterLastChar)
            {
                textRun = paragraph.GetTextRun(offsetToNextChar);
                if (!textRun.Properties.TypographyFeatures.Equals(typographyFeatures))
                    break;

                offsetToNextChar += textRun.Length;
            }

            current = new(offsetToNextChar - offsetToFirstCharInSpan, typographyFeatures);
            return true;
        }

        IEnumerator<TextSpan<TypographyFeatures>> IEnumerable<TextSpan<TypographyFeatures>>.GetEnumerator() => this;
        IEnumerator IEnumerable.GetEnumerator() => this;
        object IEnumerator.Current => current;

        void IEnumerator.Reset()
        {
            current = default;
            offsetToNextChar = offsetToFirstChar;
        }

        void IDisposable.Dispose()
        {
            // Do nothing
        }
    }

    /// <summary>
    /// A ref struct, because it holds a span over HarfBuzz's glyph infos; it walks clusters from
    /// the first glyph and reports each one's character and glyph counts as a GlyphRunSize.
    /// </summary>
    private ref struct ClusterEnumerator
    {
        private readonly ReadOnlySpan<GlyphInfo> glyphInfos;
        private readonly int offsetToAfterLastChar;
        private GlyphRunSize current;
        private int nextClusterIndex;

        public ClusterEnumerator(ReadOnlySpan<GlyphInfo> glyphInfos, int offsetToAfterLastChar)
        {
            this.glyphInfos = glyphInfos;
            this.offsetToAfterLastChar = offsetToAfterLastChar;
            current = default;
            nextClusterIndex = 0;
        }

        public GlyphRunSize Current => current;
    }

    /// <summary>
    /// Same role as ClusterEnumerator, but it starts at the last glyph, because right-to-left glyph
    /// infos come in reverse order.
    /// </summary>
    private ref struct RightToLeftClusterEnumerator
    {
        private readonly ReadOnlySpan<GlyphInfo> glyphInfos;
        private readonly int offsetToAfterLastChar;
        private GlyphRunSize current;
        private int nextClusterIndex;

        public RightToLeftClusterEnumerator(ReadOnlySpan<GlyphInfo> glyphInfos, int offsetToAfterLastChar)
        {
            this.glyphInfos = glyphInfos;
            this.offsetToAfterLastChar = offsetToAfterLastChar;
            current = default;
            nextClusterIndex = this.glyphInfos.Length - 1;
        }

        public GlyphRunSize Current => current;
    }
}
