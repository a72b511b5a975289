using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts;

#if NETFRAMEWORK
using System.Windows;
#else
using GlyphOffset = GemBox.Drawing.Text.Formatting.Internal.GlyphOffset;
#endif

namespace GemBox.Drawing.Text.Formatting
{
    internal sealed class GlyphRunBuffer
    {
        internal readonly GlyphRunPropertiesCache cache = new();

        private readonly ArrayList<char> characters = new();
        private readonly ArrayList<int> clusterMap = new();
        private readonly ArrayList<int> indices = new();
        private readonly ArrayList<int> advances = new();
        private readonly ArrayList<GlyphOffset> offsets = new();
        private readonly ArrayList<GlyphFlags> flags = new();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GlyphRunProperties? cachedProperties;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GlyphRunProperties mutableProperties = new();

        private int offsetToFirstChar;
        private int offsetToFirstGlyph;

        public GlyphRunProperties Properties
        {
            get => cachedProperties ??= cache.Cache(mutableProperties);
        }

        internal double Advance
            => GetAdvance(offsetToFirstGlyph, indices.Count - offsetToFirstGlyph) * Properties.Font.Scale;

        public void SetProperties(
            CanonicalGlyphTypeface typeface, CanonicalCompositeTypeface? deviceFont, string deviceFontName,
            double size, Language language, Color color, FlowDirection flowDirection)
        {
            mutableProperties.Set(typeface, deviceFont, deviceFontName, size, language, color, flowDirection);
            cachedProperties = null;
        }

        public void EnsureCharacterCapacity(int characterCountToAdd)
        {
            characters.EnsureCapacity(characterCountToAdd);
            clusterMap.EnsureCapacity(characterCountToAdd);
        }

        public void AddCharacterUnsafe(char ch, int cluster)
        {
            characters.AddUnsafe(ch);
            clusterMap.AddUnsafe(offsetToFirstGlyph + cluster);
        }

        public void AddCharacters(string text, int offsetToFirstChar, int length, int cluster)
        {
            characters.EnsureCapacity(length);
            clusterMap.EnsureCapacity(length);
            cluster += offsetToFirstGlyph;
            for (int index = 0; index < length; index++)
            {
                characters.AddUnsafe(text[offsetToFirstChar + index]);
                clusterMap.AddUnsafe(cluster + index);
            }
        }

        public void EnsureGlyphCapacity(int glyphCountToAdd)
        {
            indices.EnsureCapacity(glyphCountToAdd);
            advances.EnsureCapacity(glyphCountToAdd);
            offsets.EnsureCapacity(glyphCountToAdd);
            flags.EnsureCapacity(glyphCountToAdd);
        }

        public void AddGlyphUnsafe(int index, int advance, GlyphOffset offset, GlyphFlags flags)
        {
            indices.AddUnsafe(index);
            advances.AddUnsafe(advance);
            offsets.AddUnsafe(offset);
            this.flags.AddUnsafe(flags);
        }

        public void AddWpfCharacters(IList<char> wpfCharacters, IList<ushort>? wpfClusterMap)
        {
            characters.AddRange(wpfCharacters);

            int count, index;

            if (wpfClusterMap is not null)
            {
                count = wpfClusterMap.Count;
                clusterMap.EnsureCapacity(count);
                for (index = 0; index < count; index++)
                    clusterMap.AddUnsafe(offsetToFirstGlyph + wpfClusterMap[index]);
            }
            else
            {
                count = wpfCharacters.Count;
                clusterMap.EnsureCapacity(count);
                for (int cluster = offsetToFirstGlyph, stop = offsetToFirstGlyph + count; cluster < stop; cluster++)
                    clusterMap.AddUnsafe(cluster);
            }
        }

        public void AddWpfGlyphs(IList<ushort> wpfIndices, IList<double> wpfAdvances, IList<System.Windows.Point>? wpfOffsets)
        {
            int count = wpfIndices.Count;

            indices.EnsureCapacity(count);
            for (int index = 0; index < count; index++)
                indices.AddUnsafe(wpfIndices[index]);

            double wpfScaleInverse = 1 / Properties.Font.Scale;

            advances.EnsureCapacity(count);
            for (int index = 0; index < count; index++)
                advances.AddUnsafe(NumberUtility.Round(wpfAdvances[index] * wpfScaleInverse));

            offsets.EnsureCapacity(count);
            if (wpfOffsets is not null && wpfOffsets.Count > 0)
            {
                for (int index = 0; index < count; index++)
                {
                    System.Windows.Point o = wpfOffsets[index];
                    offsets.AddUnsafe(new GlyphOffset(NumberUtility.Round(o.X * wpfScaleInverse), NumberUtility.Round(o.Y * wpfScaleInverse)));
                }
            }
            else
            {
                offsets.AddDefaultUnsafe(count);
            }

            flags.EnsureCapacity(count);
            flags.AddDefaultUnsafe(count);
        }

        public GlyphRun ToGlyphRun()
        {
            GlyphRun result = new(Properties, offsetToFirstChar, this.characters.Count - offsetToFirstChar,
                offsetToFirstGlyph, indices.Count - offsetToFirstGlyph, this);
            offsetToFirstChar = this.characters.Count;
            offsetToFirstGlyph = indices.Count;

            return result;
        }

        internal GlyphRun ToTemporaryGlyphRun(string text, GlyphRunFont font, Color color, FlowDirection flowDirection, Language language)
        {
            characters.Clear();
            clusterMap.Clear();
            indices.Clear();
            advances.Clear();
            offsets.Clear();
            flags.Clear();

            GlyphRunFontFace fontFace = font.Face;
            ICharacterToGlyphProvider characterToGlyph = fontFace.CharacterToGlyph;
            IGlyphMetricsProvider advanceWidths = fontFace.AdvanceWidths;

            EnsureCharacterCapacity(text.Length);
            EnsureGlyphCapacity(text.Length);

            for (int index1 = 0, count = 0, stop = text.Length; index1 < stop; count++)
            {
                int countPlusOne, codePoint = UnicodeUtility.GetCodePoint(text, index1, out countPlusOne, out bool isDefined);

                if (isDefined)
                {
                    if (countPlusOne == 1)
                    {
                        AddCharacterUnsafe((char)codePoint, count);
                    }
                    else
                    {
                        UnicodeUtility.GetSurrogates(codePoint, out char high, out char low);
                        AddCharacterUnsafe(high, count);
                        AddCharacterUnsafe(low, count);
                    }

                    if (!characterToGlyph.TryGet(codePoint, out int index2))
                        index2 = 0;

                    AddGlyphUnsafe(index2, advanceWidths[index2], default, GlyphFlags.None);
                }
                else
                {
                    AddCharacterUnsafe((char)codePoint, count);
                    AddGlyphUnsafe(0, advanceWidths[0], default, GlyphFlags.None);
                }

                index1 += countPlusOne;
            }

            mutableProperties.Set(font, language, color, flowDirection);
            return new GlyphRun(mutableProperties, 0, this.characters.Count, 0, indices.Count, this);
        }

        internal void ResetHarfBuzz()
        {
            cache.ResetHarfBuzz();
        }

        internal ArrayListSegment<char> GetCharacters(int offsetToFirst, int count) => new(characters, offsetToFirst, count);
        internal ArrayListSegment<int> GetClusterMap(int offsetToFirst, int count) => new(clusterMap, offsetToFirst, count);
        internal ArrayListSegment<int> GetIndices(int offsetToFirst, int count) => new(indices, offsetToFirst, count);
        internal ArrayListSegment<int> GetAdvances(int offsetToFirst, int count) => new(advances, offsetToFirst, count);
        internal ArrayListSegment<GlyphOffset> GetOffsets(int offsetToFirst, int count) => new(offsets, offsetToFirst, count);
        internal ArrayListSegment<GlyphFlags> GetFlags(int offsetToFirst, int count) => new(flags, offsetToFirst, count);

        internal int GetAdvance(int offsetToFirst, int count)
        {
            int advance = 0;

            for (int index = 0; index < count; index++)
                advance += advances[offsetToFirst + index];

            return advance;
        }

        internal void IncrementAdvance(int offsetToFirst, int count, int value)
        {
            for (int index = 0; index < count; index++)
                advances[offsetToFirst + index] += value;
        }

        internal void IncrementOffset(int offsetToFirst, int count, int valueX, int valueY)
        {
            for (int index = 0; index < count; index++)
            {
                GlyphOffset offset = offsets[offsetToFirst + index];
                offsets[offsetToFirst + index] = new(offset.X + valueX, offset.Y + valueY);
            }
        }
    }
}
