/*
 * Shapes Hangul text by composing conjoining jamo into precomposed syllables when the font has a
 * glyph for them, and otherwise tagging each jamo with its leading, vowel or trailing feature for
 * ApplyFeatures. ShapeHangul walks the glyphs through a small state machine keyed by
 * GetCharacterType, and its actions call ComposeSyllable, HandleToneMark and the syllable and
 * tone-mark helpers, which return the index where the walk resumes. When the glyph collection is
 * not a RuleCollection, nothing is composed and features are only enabled per character.
 */
using System;

internal sealed partial class HangulComposer : ShaperBase
{
    public HangulComposer(StyleKind styleKind, TextStyle2 truncationCharacterProperties)
        : base(styleKind, hbf.None, truncationCharacterProperties)
    {
    }

    static readonly FourCharTag leadingJamoFeature = FourCharTag.Parse(StringTable.GetLabel(-535604564));
    static readonly FourCharTag vowelJamoFeature = FourCharTag.Parse(StringTable.GetLabel(-535604569));
    static readonly FourCharTag trailingJamoFeature = FourCharTag.Parse(StringTable.GetLabel(-535604526));

    /// <summary>
    /// Indexed by [state, character type]; each entry is {action, next state}, and an empty
    /// two-byte array means action 0 and state 0. State 1 follows a leading jamo, 2 follows an LV
    /// syllable or L V, 3 follows a full syllable. Action 1 handles a precomposed syllable, 2
    /// composes, 4 handles a tone mark after a syllable and 5 a tone mark with none before it.
    /// Example: L then V goes (0,1) then (2,2).
    /// </summary>
    static readonly byte[,][] stateTable = new byte[,][]
    {
        { new byte[2], new byte[] { 0, 1 }, new byte[2], new byte[2], new byte[] { 1, 2 }, new byte[] { 1, 3 }, new byte[] { 5, 0 } },
        { new byte[2], new byte[] { 0, 1 }, new byte[] { 2, 2 }, new byte[2], new byte[] { 1, 2 }, new byte[] { 1, 3 }, new byte[] { 5, 0 } },
        { new byte[2], new byte[] { 0, 1 }, new byte[2], new byte[] { 2, 3 }, new byte[] { 1, 2 }, new byte[] { 1, 3 }, new byte[] { 4, 0 } },
        { new byte[2], new byte[] { 0, 1 }, new byte[2], new byte[2], new byte[] { 1, 2 }, new byte[] { 1, 3 }, new byte[] { 4, 0 } }
    };

    protected override void ApplyFeatures(gzy glyphs, int start, int end)
    {
        asyy(glyphs, start, end, leadingJamoFeature, false, null, null);

        asyy(glyphs, start, end, vowelJamoFeature, false, null, null);

        asyy(glyphs, start, end, trailingJamoFeature, false, null, null);
    }

    protected override void ShapeHangul(gzy glyphs, int start, int end)
    {
        int i, j;
        RuleCollection text;

        GlyphInfo2 character;
        for (int k = start; k < end; k++)
            glyphs.DisableMatch(k, ShaperBase.asyk);

        if ((text = glyphs as RuleCollection) != null)
        {
            int state = 0;
            // j counts from 0 and is offset by start; the count check below ends the walk once it
            // runs past the collection.
            for (j = 0; j < end; j++)
            {
                if (j + start >= text.Count())
                    return;

                character = text[j + start];

                int type = GetCharacterType(character.bnud());

                byte[] transition = stateTable[state, type];
                byte action = transition[0];
                // The state advances before the action runs, so a character skipped by the
                // continue in case 1 still moves the machine.
                state = transition[1];

                switch (action)
                {
                    case 1:
                        if (character.bnub() != 0)
                            continue;

                        // Helper results are absolute indices; subtracting start converts back,
                        // and the loop's j++ resumes after that position.
                        j = ProcessSyllable(text, character, j + start) - start;
                        break;

                    case 2:
                        j = ComposeSyllable(text, character, j + start, type) - start;
                        break;

                    case 4:
                        HandleToneMark(text, character, j + start);
                        break;

                    case 5:
                        j = ProcessIsolatedToneMark(text, character, j + start) - start;
                        break;
                }
            }
        }
        else
        {
            // Without composition, each jamo gets the feature of its role and precomposed
            // syllables get the features of all their parts.
            for (i = 0; i < end; i++)
            {
                if (i + start >= glyphs.Count())
                    return;

                switch (GetCharacterType(glyphs[i + start].bnud()))
                {
                    case 1:
                        glyphs.EnableMatch(i + start, HangulComposer.leadingJamoFeature);
                        break;

                    case 2:
                        glyphs.EnableMatch(i + start, HangulComposer.vowelJamoFeature);
                        break;

                    case 3:
                        glyphs.EnableMatch(i + start, HangulComposer.trailingJamoFeature);
                        break;

                    case 4:
                        glyphs.EnableMatch(i + start, HangulComposer.leadingJamoFeature);
                        glyphs.EnableMatch(i + start, HangulComposer.vowelJamoFeature);
                        break;

                    case 5:
                        glyphs.EnableMatch(i + start, HangulComposer.leadingJamoFeature);
                        glyphs.EnableMatch(i + start, HangulComposer.vowelJamoFeature);
                        glyphs.EnableMatch(i + start, HangulComposer.trailingJamoFeature);
                        break;
                }
            }
        }
    }

    static int GetCharacterType(CodePoint u)
    {
        BoxKind classification = CodePoint.benm(u);
        int codePoint = u.bemj();

        byte result;

        switch (classification)
        {
            case BoxKind.HangulLead:
                result = 1;
                break;

            case BoxKind.HangulVowel:
                result = 2;
                break;

            case BoxKind.HangulTail:
                result = 3;
                break;

            case BoxKind.HangulLeadVowel:
                result = 4;
                break;

            case BoxKind.HangulLeadVowelTail:
                result = 5;
                break;

            default:
                // 12334 and 12335 are U+302E and U+302F, the Hangul tone marks, typed 6; anything
                // else is 0.
                result = (codePoint >= 12334 && codePoint <= 12335) ? (byte)6 : (byte)0;
                break;
        }

        return result;
    }

    /// <summary>
    /// How many glyphs a tone mark moves back over to precede the syllable ending in this
    /// character: 1 after a precomposed syllable, 2 after a vowel (L V), 3 after a trailing
    /// consonant (L V T).
    /// </summary>
    static int GetComponentCount(CodePoint u)
    {
        int result;

        switch (GetCharacterType(u))
        {
            case 4:
            case 5:
                result = 1;
                break;

            case 2:
                result = 2;
                break;

            case 3:
                result = 3;
                break;

            default:
                result = 0;
                break;
        }

        return result;
    }

    int ComposeSyllable(RuleCollection text, GlyphInfo2 character, int index, int type)
    {
        // A first character has nothing before it to combine with.
        if (index == 0)
            return index;

        CodePoint previousCodePoint = text[index - 1].bnud();
        
        int previousType = GetCharacterType(previousCodePoint);

        int fromIndex = -1, toIndex = -1;
        CodePoint replacementCodePoint = default;

        int indexToSplit = -1;

        // Last char is LV.
        if (previousType == 4 && type == 3)
        {
            // A precomposed LV followed by T is its own base; only the trailing offset gets added.
            replacementCodePoint = previousCodePoint;
            indexToSplit = index;
        }
        else
        {
            // A V combines with the L just before it; otherwise the current glyph is a T after
            // separate L and V, which sit two and one back, and the T is split off for
            // recombination.
            if (type == 2)
            {
                fromIndex = index - 1;
                toIndex = index;
            }
            else
            {
                fromIndex = index - 2;
                toIndex = index - 1;
                indexToSplit = index;
            }

            CodePoint fromCodePoint = text[fromIndex].bnud();
            CodePoint toCodePoint = text[toIndex].bnud();

            // Unicode composition: syllable = 44032 + (L index * 21 + V index) * 28. Example:
            // U+1100 and U+1161 give 44032 + (0 * 21 + 0) * 28 = 44032, which is U+AC00.
            if (IsLeadingJamo(fromCodePoint) && IsVowelJamo(toCodePoint))
                replacementCodePoint = new CodePoint(44032 + ((fromCodePoint.bemj() - 4352) * 21 + (toCodePoint.bemj() - 4449)) * 28);
        }

        // With no T, 4519 (U+11A7) is used so the addition below adds zero; a T of 4520 adds 1,
        // turning 44032 into 44033.
        CodePoint recombinIndexCodePoint = (indexToSplit < 0) ? new CodePoint(4519) : text[indexToSplit].bnud();

        CodePoint precombinedCodePoint;

        if (replacementCodePoint != default)
        {
            if (recombinIndexCodePoint.bemj() == 4519 || IsTrailingJamo(recombinIndexCodePoint))
            {
                precombinedCodePoint = new CodePoint(replacementCodePoint.bemj() + (recombinIndexCodePoint.bemj() - 4519));

                ushort replacementGlyphIndex;

                if (character.bnur().cfew().cfcr().TryGetIndex(precombinedCodePoint, out replacementGlyphIndex))
                {
                    // Glyphs to merge: 3 for L V T, 2 for L V or LV T. Example: L at 4 and V at 5
                    // give replacementIndex 4, and one extra glyph is merged into it.
                    int toBeReplaced = (previousType == 2) ? 3 : 2;
                    int replacementIndex = index - toBeReplaced + 1;
                    text.MergeRange(replacementIndex, toBeReplaced - 1, replacementGlyphIndex);

                    text[replacementIndex].bnue(precombinedCodePoint);

                    return replacementIndex;
                }
            }
        }

        // With no glyph for the composed form, the jamo stay separate and each is tagged with its
        // feature.
        if (fromIndex >= 0)
            text.EnableMatch(fromIndex, HangulComposer.leadingJamoFeature);

        if (toIndex >= 0)
            text.EnableMatch(toIndex, HangulComposer.vowelJamoFeature);

        if (indexToSplit >= 0)
            text.EnableMatch(indexToSplit, HangulComposer.trailingJamoFeature);

        // An LV that could not absorb the T is still passed to ProcessSyllable, and the returned
        // index + 1 moves the walk on past the T.
        if (previousType == 4)
        {
            character = text[index - 1];
            ProcessSyllable(text, character, index - 1);

            return index + 1;
        }

        return index;
    }

    void HandleToneMark(RuleCollection text, GlyphInfo2 character, int index)
    {
        if (index == 0)
            return;

        SheetDataBase fontEngine = character.bnur().cfew().cfcr();

        ScriptPosition3 requestedFontSignature = character.bnur().cfey();
        Geometry requestedGlyphTypeface = character.bnur().cffa();
        TextDirection3 textFormat = text.Owner().GetEffects();
        ColrFormat languageTag = text.Owner().GetColrFormat();

        System.Collections.Generic.IReadOnlyList<GlyphRun> textSlice;

        // When the font lookup succeeds and any returned run has zero advance width, the tone mark
        // is left in place.
        if (fontEngine.__nffe5ec109f1f935f5430fad3(character.bnud(), requestedFontSignature, requestedGlyphTypeface, textFormat, languageTag, out textSlice))
        {
            foreach (GlyphRun textChunk in textSlice)
            {
                if (textChunk.GetAdvanceWidth() == 0)
                    return;
            }
        }

        // Otherwise the mark moves back by the component count of the character before it, so
        // after L V T it is moved three places back, to the L.
        int toBeRemoved = GetComponentCount(text[index - 1].bnud());
        text.Move(index, index - toBeRemoved);
    }

    static bool IsLeadingJamo(CodePoint u)
    {
        // 4352 and 4370 are U+1100 and U+1112, the modern leading consonants that the composition
        // formula indexes from 4352.
        return kpd.chrh((uint)u.bemj(), 4352, 4370);
    }

    static bool IsVowelJamo(CodePoint u)
    {
        return kpd.chrh((uint)u.bemj(), 4449, 4469);
    }

    static bool IsTrailingJamo(CodePoint u)
    {
        return kpd.chrh((uint)u.bemj(), 4520, 4546);
    }
}
