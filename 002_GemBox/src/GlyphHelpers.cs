/*
 * Helpers for glyph shaping that decide upright glyph use in vertical text, clamp sizes into fixed
 * point, and run lookup lists over a glyph run. Backtrack, input and lookahead patterns are
 * matched by a shared MarkContext cursor: each matcher reads its position with aquy, moves by an
 * offset with aqvb, steps with aqva and restores the saved position with aquz, so callers can
 * chain matches from the same start. Marks are then positioned by anchor differences or value
 * adjustments, and glyph classes come from the shaping context or, without a class, from the code
 * point.
 */
using System;
using System.Collections.Generic;

internal static class GlyphHelpers
{
    /// <summary>
    /// Symmetric vertical flows always allow an upright glyph. Mixed vertical flows allow one only
    /// when CodePoint.agle gives the default orientation or TransformUpright, and any other flow
    /// returns false.
    /// </summary>
    public static bool CanUseUprightGlyph(CodePoint a, TextFlowDirection b)
    {
        if (ConnectorShapeExtensions.IsVerticalSymmetric(b))
            return true;

        bool result = ConnectorShapeExtensions.IsVerticalMixed(b);
        if (result)
        {
            TextOrientation orientation = CodePoint.agle(a);
            result = (orientation == default(TextOrientation) || orientation == TextOrientation.TransformUpright);
        }

        return result;
    }

    /// <summary>
    /// The product is computed in long so a large size cannot overflow before clamping into the
    /// range 16384 to 1073741823. For example, 12 gives 768 and is raised to 16384, and 300 gives
    /// 19200.
    /// </summary>
    public static int ToFixed26Size(int a)
    {
        return (int)Math.Min(Math.Max(a * 64L, 16 << 10), (1 << (8 * 4 - 2)) - 1);
    }

    /// <summary>
    /// Same clamp as ToFixed26Size, but scaled by 1024. For example, 12 gives 12288 and is raised
    /// to 16384, and 20 gives 20480.
    /// </summary>
    public static int ToFixed10Size(int a)
    {
        return (int)Math.Min(Math.Max(a * 1024L, 16 << 10), (1 << (8 * 4 - 2)) - 1);
    }

    /// <summary>
    /// For each pair, the cursor is reset to g and moved by the pair's first value, and the entry
    /// chosen by the second value runs over the glyphs left before the end h.
    /// </summary>
    public static bool ApplyLookups(ShapingContext a, ByteSource b, FourCharCode c, ParseContext2 d, UShortPair[] e, GlyphRun3 f, int g, int h)
    {
        bool applied = false;
        MarkContext context = new MarkContext(a, f, g, d);
        int num = f.__ndd37aa5e3824f26a84554913();
        foreach (UShortPair pair in e)
        {
            ushort sequenceIndex = pair.GetFirst();
            ushort lookupIndex = pair.GetSecond();
            context.aquz(g);
            context.aqvb(sequenceIndex);
            RecordHandlerEntry entry = b.ayiw().bbtl()[(int)lookupIndex];
            applied |= entry.MatchesAny(a, b, f, c, context.aquy(), h - (context.aquy() - g));
            // An entry can change the run's glyph count, so h moves by the same amount to keep
            // later pairs inside the matched range. For example, a drop from 10 to 8 glyphs lowers
            // h by 2.
            if (f.__ndd37aa5e3824f26a84554913() != num)
            {
                h -= num - f.__ndd37aa5e3824f26a84554913();
                num = f.__ndd37aa5e3824f26a84554913();
            }
        }

        return applied;
    }

    /// <summary>
    /// Works like the other overload, but h is never adjusted, so it assumes the entries keep the
    /// glyph count unchanged.
    /// </summary>
    public static bool ApplyLookups(ShapingContext a, GlyphLayout b, FourCharCode c, ParseContext2 d, UShortPair[] e, AnnotationCollection f, int g, int h)
    {
        bool applied = false;
        MarkContext context = new MarkContext(a, f, g, d);
        foreach (UShortPair pair in e)
        {
            ushort sequenceIndex = pair.GetFirst();
            ushort lookupIndex = pair.GetSecond();
            context.aquz(g);
            context.aqvb(sequenceIndex);
            LookupEntry entry = b.adlv().aaqn()[(int)lookupIndex];
            applied |= entry.TryApplyToAll(a, b, f, c, context.aquy(), h - (context.aquy() - g));
        }

        return applied;
    }

    /// <summary>
    /// A glyph matches only when its aczi list holds feature b with its flag set and its acyg code
    /// equals the pattern value. Matched positions are recorded only if e holds exactly 64 slots.
    /// </summary>
    public static bool MatchInputSequence(MarkContext a, FourCharCode b, ushort c, ushort[] d, Span<int> e)
    {
        bool matchesCode(ushort code, GlyphInfo2 glyph)
        {
            if (!ContainsFeature(glyph.aczi(), b))
            {
                return false;
            }
            return code == glyph.acyg();
        }
        return MatchSequence(c, d, a, matchesCode, e);
    }

    private static bool ContainsFeature(List<ReferenceFlag> a, FourCharCode b)
    {
        foreach (ReferenceFlag item in a)
        {
            if (item.GetReference() == b && item.GetFlag())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares each pattern value directly with the glyph's acyg code, starting at offset b from
    /// the cursor.
    /// </summary>
    public static bool MatchCodes(MarkContext a, int b, ushort[] c)
    {
        return MatchSequence(b, c, a, (ushort code, GlyphInfo2 glyph) => code == glyph.acyg());
    }

    /// <summary>
    /// Maps each glyph's acyg code through d.GetKind before comparing, so the pattern holds mapped
    /// values rather than raw codes.
    /// </summary>
    public static bool MatchMappedCodes(MarkContext a, int b, ushort[] c, ImageSegment d)
    {
        bool matchesMappedCode(ushort code, GlyphInfo2 glyph)
        {
            return code == d.GetKind(glyph.acyg());
        }
        return MatchSequence(b, c, a, matchesMappedCode);
    }

    /// <summary>
    /// A glyph matches an element when that character map gives a non-negative result for its acyg
    /// code.
    /// </summary>
    public static bool MatchClasses(MarkContext a, CharacterMapBase[] b, int c)
    {
        bool matchesClass(CharacterMapBase characterMap, GlyphInfo2 glyph)
        {
            return characterMap.__n57a21857d151de08f85a09ce(glyph.acyg()) >= 0;
        }
        return MatchSequence(c, b, a, matchesClass);
    }

    /// <summary>
    /// The backtrack list starts its own length before the cursor, the input list starts at offset
    /// 1, and the lookahead list follows the input. For example, an input of 2 places the lookahead
    /// at offset 3. Empty lists are skipped.
    /// </summary>
    public static bool MatchRuleSet(MarkContext a, fku b)
    {
        if (b.ayfx().Length != 0 && !MatchCodes(a, -b.ayfx().Length, b.ayfx()))
        {
            return false;
        }

        if (b.ayfy().Length != 0 && !MatchCodes(a, 1, b.ayfy()))
        {
            return false;
        }

        if (b.ayfz().Length != 0 && !MatchCodes(a, 1 + b.ayfy().Length, b.ayfz()))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same layout as MatchRuleSet, but backtrack values are mapped through d, input through c and
    /// lookahead through e.
    /// </summary>
    public static bool MatchRuleSetMapped(MarkContext a,
                            OffsetRecord b, ImageSegment c, ImageSegment d,
                            ImageSegment e)
    {
        if (b.atsu().Length != 0 && !MatchMappedCodes(a, -b.atsu().Length, b.atsu(), d))
        {
            return false;
        }

        if (b.atsv().Length != 0 && !MatchMappedCodes(a, 1, b.atsv(), c))
        {
            return false;
        }

        if (b.atsw().Length != 0 && !MatchMappedCodes(a, 1 + b.atsv().Length, b.atsw(), e))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks class lists for backtrack (g), input (f) and lookahead (h) around position d in
    /// content c, where e is how many glyphs remain.
    /// </summary>
    public static bool MatchContext(ShapingContext a, ParseContext2 b, ContentBase c, int d, int e, CharacterMapBase[] f, CharacterMapBase[] g, CharacterMapBase[] h)
    {
        // Rejects early when there are too few glyphs before d for the backtrack or too few after
        // it for input and lookahead, so no cursor is built.
        if (d - g.Length < 0 || f.Length + h.Length > e)
        {
            return false;
        }
        MarkContext context = new MarkContext(a, c, d, b);
        if (!MatchClasses(context, g, -g.Length))
        {
            return false;
        }

        if (!MatchClasses(context, f, 0))
        {
            return false;
        }

        if (!MatchClasses(context, h, f.Length))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Positions the mark at index c against the base glyph at index f, then passes f to the mark
    /// through aczf.
    /// </summary>
    public static void AttachAnchor(ShapingContext a, AnnotationCollection b, int c, Glyph d, ClassRecord e, int f)
    {
        GlyphInfo2 baseGlyph = b[f];
        ShortPair2 baseAnchor = d.__n8d81d70ab285b9ae8a82feb5(a, baseGlyph, b);
        GlyphInfo2 markGlyph = b[c];
        ShortPair2 markAnchor = e.zjb().__n8d81d70ab285b9ae8a82feb5(a, markGlyph, b);
        // The offset is the base anchor minus the mark anchor. For example, a base at (500, 700)
        // and a mark at (100, 50) give a shift of (400, 650).
        markGlyph.aczk().SetLeft(baseAnchor.GetFirst() - markAnchor.GetFirst());
        markGlyph.aczk().SetTop(baseAnchor.GetSecond() - markAnchor.GetSecond());
        markGlyph.aczf(f);
    }

    /// <summary>
    /// Adds the four adjustment values to the glyph's stored position. Right and bottom take lsd
    /// and lse, and left and top take lsb and lsc.
    /// </summary>
    public static void ApplyAdjustment(AnnotationCollection a, int b, GlyphSubstitution c)
    {
        GlyphInfo2 glyph = a[b];
        RectangleState position = glyph.aczk();
        position.SetRight(position.GetRight() + c.lsd());
        RectangleState position2 = glyph.aczk();
        position2.SetBottom(position2.GetBottom() + c.lse());
        int num = c.lsb();
        // For a right-to-left glyph whose run direction passes IsFirstPair, the left shift loses
        // the advance added on the right. For example, lsb 10 with lsd 30 gives a left shift of
        // -20.
        if (glyph.acyu() == hgn.RightToLeft && ConnectorShapeExtensions.IsFirstPair(a.__n947ed7cffe21715e5a75d45c().kav()))
        {
            num -= c.lsd();
        }
        RectangleState position3 = glyph.aczk();
        position3.SetLeft(position3.GetLeft() + num);
        RectangleState position4 = glyph.aczk();
        position4.SetTop(position4.GetTop() + c.lsc());
    }

    public static bool IsMarkGlyph(ShapingContext a, ushort b, GlyphInfo2 c)
    {
        // With no class defined, the code point decides; otherwise only the mark class returns
        // true.
        if (!a.__nc5d900cae67b36085d80da3e(b, out GlyphClass? glyphClass))
        {
            return CodePoint.agkt(c.acyi());
        }

        return glyphClass == GlyphClass.MarkGlyph;
    }

    /// <summary>
    /// With a defined class, the flags follow that class and the mark class value is added when one
    /// exists. Otherwise glyphClassDef stays 0.
    /// </summary>
    public static ImageFlags GetGlyphClass(ShapingContext a, ushort b, GlyphInfo2 c)
    {
        bool isNonBaseGlyph;
        bool isBaseGlyph;
        bool isLigature;
        ushort glyphClassDef = 0;
        if (a.__nc5d900cae67b36085d80da3e(b, out GlyphClass? glyphType))
        {
            isNonBaseGlyph = glyphType == GlyphClass.MarkGlyph;
            isBaseGlyph = glyphType == GlyphClass.BaseGlyph;
            isLigature = glyphType == GlyphClass.LigatureGlyph;
            if (a.__na81dae901c71dcc575d23b69(b, out GlyphClass? markClass))
            {
                glyphClassDef = (ushort)markClass.Value;
            }
        }
        else
        {
            // With no class defined, the code point decides whether the glyph is a mark, base is
            // its opposite, and the glyph counts as a ligature when acys exceeds 1.
            isNonBaseGlyph = CodePoint.agkt(c.acyi());
            isBaseGlyph = !isNonBaseGlyph;
            isLigature = c.acys() > 1;
        }

        return new ImageFlags(isNonBaseGlyph, isBaseGlyph, isLigature, glyphClassDef);
    }

    /// <summary>
    /// Returns true only if every pattern element matched in order. The cursor is restored to its
    /// start position whether or not the match succeeds.
    /// </summary>
    private static bool MatchSequence<T>(
        int a
        , T[] b
        , MarkContext c, Func<T, GlyphInfo2, bool> d
        , Span<int> e = default)
    {
        int startPosition = c.aquy();
        int num = c.aqvb(a);
        ContentBase e2 = c.aqux();
        if (num < 0) return false;

        int i;
        // Stops at the first mismatch, at the end of the content, or after 64 elements, so a
        // pattern longer than 64 elements cannot match.
        for (i = 0; i < b.Length && i < 64 && num < e2.__ndd37aa5e3824f26a84554913(); num = c.aqva(), i++)
        {
            if (!d(b[i], e2[num]))
            {
                break;
            }
            // Positions are written only into a buffer of exactly 64 entries, so the default empty
            // span skips recording.
            if (e.Length == 64)
            {
                e[i] = c.aquy();
            }
        }
        // Restoring the cursor lets the caller run the next match from the same start.
        c.aquz(startPosition);
        return i == b.Length;
    }
}
