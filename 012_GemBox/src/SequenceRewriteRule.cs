/*
 * Reads a rule from big-endian data and applies it to a run of chunks. The glyph at a position
 * must be covered, and the glyphs before and after it must each match their own record. Then the
 * glyphs starting at that position are overwritten with the stored replacements. Read collects all
 * counts and offsets first and resolves the records afterward, each relative to the given offset.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Numerics;
using System.Windows;

sealed class SequenceRewriteRule : Asset
{
    readonly ushort[] replacements;
    readonly Record coverage;
    readonly Record[] precedingRecords;
    readonly Record[] followingRecords;

    SequenceRewriteRule(ushort[] replacements, Record coverage, Record[] precedingRecords, Record[] followingRecords, ColorMapperOptions options)
        : base(options)
    {
        this.replacements = replacements;
        this.coverage = coverage;
        this.precedingRecords = precedingRecords;
        this.followingRecords = followingRecords;
    }

    public static SequenceRewriteRule Read(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        Record coverageRecord;
        Record[] preceding, following;

        ushort coverageOffset = reader.ReadOffset();
        ushort precedingCount = reader.ReadUInt16();
        // Up to 256 offsets are kept on the stack, and larger counts fall back to a heap array.
        Span<ushort> precedingOffsets = precedingCount <= 256 ? stackalloc ushort[precedingCount] : new ushort[precedingCount];
        reader.ReadUInt16Array(precedingOffsets);
        ushort followingCount = reader.ReadUInt16();
        Span<ushort> followingOffsets = followingCount <= 256 ? stackalloc ushort[followingCount] : new ushort[followingCount];
        reader.ReadUInt16Array(followingOffsets);
        ushort replacementCount = reader.ReadUInt16();
        ushort[] replacementGlyphs = reader.ReadUInt16Array(replacementCount);
        // coverageOffset is added to offset here, while ReadRecords receives offset together with
        // the raw offsets.
        coverageRecord = Record.ReadRecord(reader, offset + coverageOffset);
        preceding = Record.ReadRecords(reader, offset, precedingOffsets);
        following = Record.ReadRecords(reader, offset, followingOffsets);
        SequenceRewriteRule rule = new SequenceRewriteRule(replacementGlyphs, coverageRecord, preceding, following, options);
        return rule;
    }

    public override bool TryApply(ElementProcessor processor, Input input, ChunkIndex chunks, MatchScope scope, int index, int length)
    {
        int precedingIndex, followingIndex, replacementIndex;
        ushort glyph = chunks[index].GetGlyph();
        // Glyph 0 never matches, here and at every context position below.
        if (glyph == 0)
        {
            return false;
        }
        if (coverage.GetIndex(glyph) <= -1)
        {
            return false;
        }
        // Preceding record i is checked against the glyph i + 1 places before index. Example: with
        // two records at index 1, position 0 is checked first, then position -1 fails.
        for (precedingIndex = 0; precedingIndex < precedingRecords.Length; precedingIndex++)
        {
            if (index - 1 - precedingIndex < 0)
            {
                return false;
            }
            ushort precedingGlyph = chunks[index - 1 - precedingIndex].GetGlyph();
            if (precedingGlyph == 0 || precedingRecords[precedingIndex].GetIndex(precedingGlyph) < 0)
            {
                return false;
            }
        }
        // Following records begin at the glyph after index and must fit inside length.
        for (followingIndex = 0; followingIndex < followingRecords.Length; followingIndex++)
        {
            // Example: with length 3, at most two following records can match, at index + 1 and
            // index + 2.
            if (followingIndex + 1 >= length)
            {
                return false;
            }
            ushort followingGlyph = chunks[index + 1 + followingIndex].GetGlyph();
            if (followingGlyph == 0 || followingRecords[followingIndex].GetIndex(followingGlyph) < 0)
            {
                return false;
            }
        }
        bool replaced = false;
        // Writes min(replacements.Length, length) glyphs, so three replacements with length 2
        // change only index and index + 1. An empty replacement array makes even a full match
        // return false.
        for (replacementIndex = 0; replacementIndex < replacements.Length && replacementIndex < length; replacementIndex++)
        {
            chunks.SetGlyph(index + replacementIndex, replacements[replacementIndex]);
            replaced = true;
        }
        return replaced;
    }
}
