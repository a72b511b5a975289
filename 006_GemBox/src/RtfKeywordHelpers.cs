/*
 * Static helpers for reading RTF. They sort tokens into skippable, text, content and block kinds,
 * and test control-word labels against fixed keyword sets held in resource strings. They also
 * apply one control word, through its label and optional numeric parameter, to a paragraph,
 * character, table, cell or shape format. Other helpers skip the rest of a group, decode hex,
 * parse integers and map charsets to code pages. The class keeps no state of its own: callers pass
 * in the reader, the format-state tracker and delegates that resolve color and font indexes. Each
 * Apply method mutates the target format one word at a time, so a later word overrides an earlier
 * one, and some branches read values that earlier words left behind.
 */
using System;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Tables;

/// <summary>
/// Every member is static and works only on its arguments: a token's Label (the control word) and
/// Ordinal (its optional integer parameter), or a plain string.
/// </summary>
internal static class RtfKeywordHelpers
{
    /// <summary>
    /// Expects the reader to be inside a group, past that group's opening brace. Consumes tokens up
    /// to and including the brace that closes that group, then restores the tracker's format state,
    /// leaving the reader on the token after that brace.
    /// </summary>
    public static void SkipToGroupEnd(RtfReader reader, FormatStateTracker state)
    {
        ArgumentValidator.NotNull(reader, ResourceStrings.GetString(-1864910311));
        ArgumentValidator.NotNull(state, ResourceStrings.GetString(-1864910324));
        // Counts the nested groups opened since the call. For the tokens `{ x } }` the depth goes
        // 1, then 0, then -1 on the second brace, which is where the method stops.
        int depth = 0;
        // If Eof comes before the closing brace, the loop ends without restoring state and without
        // raising an error.
        while (reader.GetCurrentToken().Kind() != RtfTokenKind.Eof)
        {
            if (reader.GetCurrentToken().Kind() == RtfTokenKind.GroupStart)
            {
                depth++;
            }
            else if (reader.GetCurrentToken().Kind() == RtfTokenKind.GroupEnd)
            {
                depth--;
                // The count goes negative only on the brace that closes the enclosing group.
                // Matched inner pairs bring it back to zero, so RestoreState runs once per call
                // and never for a nested group.
                if (depth < 0)
                {
                    state.RestoreState();
                    // Stepping past the closing brace before returning means the caller resumes on
                    // the next token instead of seeing the brace again.
                    reader.Advance();
                    return;
                }
            }
            reader.Advance();
        }
    }

    /// <summary>
    /// Reports whether a token opens one of five destinations listed by label. All other tokens
    /// return false.
    /// </summary>
    public static bool IsSkippableDestination(RtfToken token)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        // Only control words and ignorable destinations qualify. A token whose flag test against
        // NotSupported succeeds is rejected before its label is looked at.
        if (token.Kind() != RtfTokenKind.ControlWord && token.Kind() != RtfTokenKind.IgnorableDestination || HasTokenFlag(token, RtfDestination.NotSupported))
        {
            return false;
        }
        string text = token.Label();
        // The label must equal one of the five resource strings exactly, using case-sensitive
        // ordinal string equality.
        if (text == ResourceStrings.GetString(-1864908662) || text == ResourceStrings.GetString(-1864907063) || text == ResourceStrings.GetString(-1864902100) || text == ResourceStrings.GetString(-1864902181) || text == ResourceStrings.GetString(-1864900801))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns a string of hex digit pairs into bytes, two characters per byte.
    /// </summary>
    public static byte[] HexToBytes(string hex)
    {
        // A null string, or one of odd length, throws ArgumentException because the last byte
        // would have only one digit. A zero-length string passes this check and yields an empty
        // array.
        if (hex == null || hex.Length % 2 != 0)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1864910228), ResourceStrings.GetString(-1864910168));
        }
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < hex.Length; i += 2)
        {
            // Each pair is parsed in base 16: "0AFF" gives 0x0A and then 0xFF. A character that is
            // not a hex digit makes Convert.ToByte throw FormatException.
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }
        return bytes;
    }

    /// <summary>
    /// Parses a property value that must already be a string. The name argument only feeds the
    /// error message.
    /// </summary>
    public static int ParseIntValue(object value, string name)
    {
        // The `as` cast gives null for any value that is not a string, so a boxed int 42 throws
        // here while the string "42" returns 42.
        string text = value as string;
        int result;
        // int.TryParse without a culture uses the current culture and accepts surrounding
        // whitespace and a leading sign. Inputs such as "4.2", "" or a number beyond int range
        // fail and throw InvalidOperationException.
        if (text == null || !int.TryParse(text, out result))
        {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864910179), name));
        }
        return result;
    }

    /// <summary>
    /// Tests a token's owner bits against a destination mask. The other classifiers build on this
    /// test.
    /// </summary>
    public static bool HasTokenFlag(RtfToken token, RtfDestination destination)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        // A token that is not a ValueDescriptor has no owner and always gets false.
        ValueDescriptor descriptor = (object)token as ValueDescriptor;
        // This is a subset test, not an overlap test. It is true when every bit of the owner is
        // also set in destination: owner 0101 against mask 0111 passes, owner 1000 fails. An owner
        // of 0 passes any mask.
        return descriptor != null && (descriptor.GetOwner() & destination) == descriptor.GetOwner();
    }

    /// <summary>
    /// Needs both the SpecialCharacter flag test and one exact label match.
    /// </summary>
    public static bool IsNonBreakingSpace(RtfToken token)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        return HasTokenFlag(token, RtfDestination.SpecialCharacter) && token.Label() == ResourceStrings.GetString(-1865225646);
    }

    /// <summary>
    /// True for the non-breaking space, for the Text, ControlSymbol and Separator kinds, and for
    /// tokens that pass the TextSpecialCharacter flag test. The checks stop at the first one that
    /// succeeds.
    /// </summary>
    public static bool IsTextToken(RtfToken token)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        return IsNonBreakingSpace(token) || token.Kind() == RtfTokenKind.Text || token.Kind() == RtfTokenKind.ControlSymbol || token.Kind() == RtfTokenKind.Separator || HasTokenFlag(token, RtfDestination.TextSpecialCharacter);
    }

    /// <summary>
    /// Widens text tokens to anything that passes the SpecialCharacter flag test.
    /// </summary>
    public static bool IsContentToken(RtfToken token)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        return HasTokenFlag(token, RtfDestination.SpecialCharacter) || IsTextToken(token);
    }

    /// <summary>
    /// Block tokens are the content tokens plus five labels and tokens that pass the Bookmarks or
    /// PreservedInline flag tests. Labels are compared before flags, so the cheapest checks run
    /// first.
    /// </summary>
    public static bool IsBlockToken(RtfToken token)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        // The last label resource id here, -1864899659, is also one of the labels in IsStyleWord,
        // so a token with that label satisfies both.
        return token.Label() == ResourceStrings.GetString(-1865398761) || token.Label() == ResourceStrings.GetString(-1864899773) || token.Label() == ResourceStrings.GetString(-1864899656) || token.Label() == ResourceStrings.GetString(-1864897567) || token.Label() == ResourceStrings.GetString(-1864899659) || HasTokenFlag(token, RtfDestination.Bookmarks) || HasTokenFlag(token, RtfDestination.PreservedInline) || IsContentToken(token);
    }

    /// <summary>
    /// This and the other Is...Word predicates below follow one pattern: the word is compared with
    /// a fixed list of resource strings, fetched anew on each call, with exact case-sensitive
    /// equality, returning true on the first match. This list has 14 entries.
    /// </summary>
    public static bool IsDocumentPropertyWord(string word)
    {
        if (word == ResourceStrings.GetString(-1865214050) || word == ResourceStrings.GetString(-1864904395) || word == ResourceStrings.GetString(-1865214036) || word == ResourceStrings.GetString(-1865335489) || word == ResourceStrings.GetString(-1865335091) || word == ResourceStrings.GetString(-1865390548) || word == ResourceStrings.GetString(-1864904411) || word == ResourceStrings.GetString(-1864903997) || word == ResourceStrings.GetString(-1865397136) || word == ResourceStrings.GetString(-1864904425) || word == ResourceStrings.GetString(-1865288202) || word == ResourceStrings.GetString(-1865215774) || word == ResourceStrings.GetString(-1865214193) || word == ResourceStrings.GetString(-1864905296))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Six labels, matched the same way as the other keyword sets.
    /// </summary>
    public static bool IsPageSetupWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864906351) || word == ResourceStrings.GetString(-1864906344) || word == ResourceStrings.GetString(-1865290821) || word == ResourceStrings.GetString(-1865286437) || word == ResourceStrings.GetString(-1865156478) || word == ResourceStrings.GetString(-1864906353))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Four labels. Only an exact match counts, so a longer word that starts with one of them does
    /// not match.
    /// </summary>
    public static bool IsSectionBreakWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864904436) || word == ResourceStrings.GetString(-1864904322) || word == ResourceStrings.GetString(-1864904338) || word == ResourceStrings.GetString(-1864904353))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Five labels.
    /// </summary>
    public static bool IsHeaderFooterWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864906650) || word == ResourceStrings.GetString(-1864906648) || word == ResourceStrings.GetString(-1864906663) || word == ResourceStrings.GetString(-1864906680) || word == ResourceStrings.GetString(-1864906568))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fifteen labels. Membership alone decides the result, and the parameter value is never looked
    /// at.
    /// </summary>
    public static bool IsParagraphBorderWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864903852) || word == ResourceStrings.GetString(-1864903848) || word == ResourceStrings.GetString(-1864903750) || word == ResourceStrings.GetString(-1864903837) || word == ResourceStrings.GetString(-1864903764) || word == ResourceStrings.GetString(-1864903701) || word == ResourceStrings.GetString(-1864903796) || word == ResourceStrings.GetString(-1864903861) || word == ResourceStrings.GetString(-1864903779) || word == ResourceStrings.GetString(-1864903684) || word == ResourceStrings.GetString(-1864903716) || word == ResourceStrings.GetString(-1864903733) || word == ResourceStrings.GetString(-1864904150) || word == ResourceStrings.GetString(-1864904187) || word == ResourceStrings.GetString(-1864904076))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Five labels.
    /// </summary>
    public static bool IsListWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864905299) || word == ResourceStrings.GetString(-1864905327) || word == ResourceStrings.GetString(-1864905339) || word == ResourceStrings.GetString(-1864905335) || word == ResourceStrings.GetString(-1865407906))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fifteen labels. None of the ids is shared with IsTableRowWord, although several differ from
    /// that list's ids by one.
    /// </summary>
    public static bool IsTableCellWord(string word)
    {
        if (word == ResourceStrings.GetString(-1865395401) || word == ResourceStrings.GetString(-1864907849) || word == ResourceStrings.GetString(-1864907785) || word == ResourceStrings.GetString(-1864908316) || word == ResourceStrings.GetString(-1864907986) || word == ResourceStrings.GetString(-1864908200) || word == ResourceStrings.GetString(-1864908029) || word == ResourceStrings.GetString(-1864907923) || word == ResourceStrings.GetString(-1864907800) || word == ResourceStrings.GetString(-1864908272) || word == ResourceStrings.GetString(-1864908144) || word == ResourceStrings.GetString(-1864908076) || word == ResourceStrings.GetString(-1864908504) || word == ResourceStrings.GetString(-1864908436) || word == ResourceStrings.GetString(-1864908384))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fourteen labels.
    /// </summary>
    public static bool IsTableRowWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864907970) || word == ResourceStrings.GetString(-1864907848) || word == ResourceStrings.GetString(-1864908331) || word == ResourceStrings.GetString(-1864908015) || word == ResourceStrings.GetString(-1864908213) || word == ResourceStrings.GetString(-1864907951) || word == ResourceStrings.GetString(-1864907913) || word == ResourceStrings.GetString(-1864907833) || word == ResourceStrings.GetString(-1864908273) || word == ResourceStrings.GetString(-1864908158) || word == ResourceStrings.GetString(-1864908090) || word == ResourceStrings.GetString(-1864908518) || word == ResourceStrings.GetString(-1864908450) || word == ResourceStrings.GetString(-1864908398))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Thirteen labels.
    /// </summary>
    public static bool IsTableBorderWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864907910) || word == ResourceStrings.GetString(-1864907964) || word == ResourceStrings.GetString(-1864907864) || word == ResourceStrings.GetString(-1864907784) || word == ResourceStrings.GetString(-1864908347) || word == ResourceStrings.GetString(-1864908235) || word == ResourceStrings.GetString(-1864908163) || word == ResourceStrings.GetString(-1864908045) || word == ResourceStrings.GetString(-1864908489) || word == ResourceStrings.GetString(-1864908533) || word == ResourceStrings.GetString(-1864908465) || word == ResourceStrings.GetString(-1864908413) || word == ResourceStrings.GetString(-1864908099))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ten labels.
    /// </summary>
    public static bool IsFrameWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864908747) || word == ResourceStrings.GetString(-1864907880) || word == ResourceStrings.GetString(-1864908253) || word == ResourceStrings.GetString(-1864908181) || word == ResourceStrings.GetString(-1864908060) || word == ResourceStrings.GetString(-1864908420) || word == ResourceStrings.GetString(-1864908368) || word == ResourceStrings.GetString(-1864908488) || word == ResourceStrings.GetString(-1864908300) || word == ResourceStrings.GetString(-1864908113))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Four labels.
    /// </summary>
    public static bool IsBreakWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864904384) || word == ResourceStrings.GetString(-1864904270) || word == ResourceStrings.GetString(-1864904284) || word == ResourceStrings.GetString(-1864904298))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Five labels.
    /// </summary>
    public static bool IsTabWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864904295) || word == ResourceStrings.GetString(-1864904308) || word == ResourceStrings.GetString(-1864904194) || word == ResourceStrings.GetString(-1864904224) || word == ResourceStrings.GetString(-1864904239))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Seven labels.
    /// </summary>
    public static bool IsShadingWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864905558) || word == ResourceStrings.GetString(-1864905543) || word == ResourceStrings.GetString(-1864905642) || word == ResourceStrings.GetString(-1864905657) || word == ResourceStrings.GetString(-1864905656) || word == ResourceStrings.GetString(-1864905588) || word == ResourceStrings.GetString(-1864905574))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Three labels.
    /// </summary>
    public static bool IsFieldWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864904669) || word == ResourceStrings.GetString(-1864904653) || word == ResourceStrings.GetString(-1864904254))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Four labels.
    /// </summary>
    public static bool IsLineWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864904687) || word == ResourceStrings.GetString(-1864904587) || word == ResourceStrings.GetString(-1864904701) || word == ResourceStrings.GetString(-1864904601))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Four labels.
    /// </summary>
    public static bool IsColumnWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864902836) || word == ResourceStrings.GetString(-1864902748) || word == ResourceStrings.GetString(-1864902736) || word == ResourceStrings.GetString(-1864902744))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Six labels.
    /// </summary>
    public static bool IsPictureWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864903043) || word == ResourceStrings.GetString(-1864903087) || word == ResourceStrings.GetString(-1864903057) || word == ResourceStrings.GetString(-1864903101) || word == ResourceStrings.GetString(-1864902987) || word == ResourceStrings.GetString(-1864903001))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels. The four side-list predicates (cell, row, table and table long form) each hold
    /// eight labels with distinct ids.
    /// </summary>
    public static bool IsCellBorderSide(string word)
    {
        if (word == ResourceStrings.GetString(-1864897117) || word == ResourceStrings.GetString(-1864897131) || word == ResourceStrings.GetString(-1864897145) || word == ResourceStrings.GetString(-1864897143) || word == ResourceStrings.GetString(-1864897029) || word == ResourceStrings.GetString(-1864897044) || word == ResourceStrings.GetString(-1864897059) || word == ResourceStrings.GetString(-1864897074))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels.
    /// </summary>
    public static bool IsRowBorderSide(string word)
    {
        if (word == ResourceStrings.GetString(-1864897473) || word == ResourceStrings.GetString(-1864897502) || word == ResourceStrings.GetString(-1864897515) || word == ResourceStrings.GetString(-1864897512) || word == ResourceStrings.GetString(-1864897525) || word == ResourceStrings.GetString(-1864897411) || word == ResourceStrings.GetString(-1864897425) || word == ResourceStrings.GetString(-1864897455))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Six labels.
    /// </summary>
    public static bool IsSectionWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864903379) || word == ResourceStrings.GetString(-1864903393) || word == ResourceStrings.GetString(-1864902967) || word == ResourceStrings.GetString(-1864903365) || word == ResourceStrings.GetString(-1864903423) || word == ResourceStrings.GetString(-1864903308))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels.
    /// </summary>
    public static bool IsPageNumberWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864903333) || word == ResourceStrings.GetString(-1864903347) || word == ResourceStrings.GetString(-1864903321) || word == ResourceStrings.GetString(-1864903319) || word == ResourceStrings.GetString(-1864903233) || word == ResourceStrings.GetString(-1864903263) || word == ResourceStrings.GetString(-1864903277) || word == ResourceStrings.GetString(-1864903293))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels.
    /// </summary>
    public static bool IsTableBorderSide(string word)
    {
        if (word == ResourceStrings.GetString(-1864897469) || word == ResourceStrings.GetString(-1864897354) || word == ResourceStrings.GetString(-1864897351) || word == ResourceStrings.GetString(-1864897364) || word == ResourceStrings.GetString(-1864897377) || word == ResourceStrings.GetString(-1864897407) || word == ResourceStrings.GetString(-1864897293) || word == ResourceStrings.GetString(-1864897307))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels.
    /// </summary>
    public static bool IsTableBorderSideLong(string word)
    {
        if (word == ResourceStrings.GetString(-1864897321) || word == ResourceStrings.GetString(-1864897339) || word == ResourceStrings.GetString(-1864899789) || word == ResourceStrings.GetString(-1864899807) || word == ResourceStrings.GetString(-1864899809) || word == ResourceStrings.GetString(-1864899828) || word == ResourceStrings.GetString(-1864899719) || word == ResourceStrings.GetString(-1864899754))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Twelve labels.
    /// </summary>
    public static bool IsFieldInstructionWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864903491) || word == ResourceStrings.GetString(-1864903509) || word == ResourceStrings.GetString(-1864903600) || word == ResourceStrings.GetString(-1864903602) || word == ResourceStrings.GetString(-1864903578) || word == ResourceStrings.GetString(-1864903526) || word == ResourceStrings.GetString(-1864903542) || word == ResourceStrings.GetString(-1864903642) || word == ResourceStrings.GetString(-1864903663) || word == ResourceStrings.GetString(-1864903669) || word == ResourceStrings.GetString(-1864903430) || word == ResourceStrings.GetString(-1864903446))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The 19 ids here are exactly the 19 labels that ApplyPropertyControl acts on, not the ones
    /// ApplyCharacterControl handles. A word accepted here therefore always has a branch in
    /// ApplyPropertyControl.
    /// </summary>
    public static bool IsCharacterWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864902578) || word == ResourceStrings.GetString(-1864902551) || word == ResourceStrings.GetString(-1864902565) || word == ResourceStrings.GetString(-1864902423) || word == ResourceStrings.GetString(-1864900775) || word == ResourceStrings.GetString(-1864900789) || word == ResourceStrings.GetString(-1864900780) || word == ResourceStrings.GetString(-1864902435) || word == ResourceStrings.GetString(-1864902465) || word == ResourceStrings.GetString(-1864900824) || word == ResourceStrings.GetString(-1864900840) || word == ResourceStrings.GetString(-1864900762) || word == ResourceStrings.GetString(-1864902481) || word == ResourceStrings.GetString(-1864902499) || word == ResourceStrings.GetString(-1864902517) || word == ResourceStrings.GetString(-1864902405) || word == ResourceStrings.GetString(-1864902464) || word == ResourceStrings.GetString(-1864900093) || word == ResourceStrings.GetString(-1864900746))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ten labels. The last one is the same id that IsBlockToken accepts.
    /// </summary>
    public static bool IsStyleWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864907600) || word == ResourceStrings.GetString(-1864907612) || word == ResourceStrings.GetString(-1864907628) || word == ResourceStrings.GetString(-1864907668) || word == ResourceStrings.GetString(-1864907645) || word == ResourceStrings.GetString(-1864907682) || word == ResourceStrings.GetString(-1864909894) || word == ResourceStrings.GetString(-1864907698) || word == ResourceStrings.GetString(-1864907531) || word == ResourceStrings.GetString(-1864899659))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Twelve labels.
    /// </summary>
    public static bool IsDrawingWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864907528) || word == ResourceStrings.GetString(-1864907556) || word == ResourceStrings.GetString(-1864907571) || word == ResourceStrings.GetString(-1864907540) || word == ResourceStrings.GetString(-1864910038) || word == ResourceStrings.GetString(-1864910054) || word == ResourceStrings.GetString(-1864910070) || word == ResourceStrings.GetString(-1864909974) || word == ResourceStrings.GetString(-1864909990) || word == ResourceStrings.GetString(-1864910006) || word == ResourceStrings.GetString(-1864909958) || word == ResourceStrings.GetString(-1864910020))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eight labels.
    /// </summary>
    public static bool IsCompatibilityWord(string word)
    {
        if (word == ResourceStrings.GetString(-1864906799) || word == ResourceStrings.GetString(-1864906814) || word == ResourceStrings.GetString(-1864907213) || word == ResourceStrings.GetString(-1864907243) || word == ResourceStrings.GetString(-1864907258) || word == ResourceStrings.GetString(-1864907228) || word == ResourceStrings.GetString(-1864907145) || word == ResourceStrings.GetString(-1864907144))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies one paragraph control word to format, choosing the first branch whose label matches.
    /// A null label returns at once, and a word matching no branch changes nothing. Where the
    /// parameter is missing, most branches read it as 0 through GetValueOrDefault.
    /// </summary>
    public static void ApplyParagraphControl(RtfToken token, ParagraphFormat format, Func<int, Color> colorLookup)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(format, ResourceStrings.GetString(-1864910127));
        ArgumentValidator.NotNull(colorLookup, ResourceStrings.GetString(-1864910133));
        string word = token.Label();
        if (word == null)
        {
            return;
        }

        if (word == ResourceStrings.GetString(-1864899398) || word == ResourceStrings.GetString(-1864899401))
        {
            // The two labels form a pair: the first sets right-to-left on and the second sets it
            // off.
            format.RightToLeft = token.Label() == ResourceStrings.GetString(-1864899398);
        }
        else if (word == ResourceStrings.GetString(-1864900831) || word == ResourceStrings.GetString(-1864902818) || word == ResourceStrings.GetString(-1864902825) || word == ResourceStrings.GetString(-1864902843))
        {
            // Alignment parsing reads the current RightToLeft value. A direction word that comes
            // before an alignment word in the stream can therefore change the result, while one
            // that comes after it cannot.
            format.Alignment = DocumentEnumMappings.ParseHorizontalAlignment(token.Label(), format.RightToLeft);
        }
        else if (word == ResourceStrings.GetString(-1864899358))
        {
            // Without a parameter the level falls back to the enum's default value instead of
            // being left unchanged.
            format.OutlineLevel = token.Ordinal().HasValue ? DocumentEnumMappings.IntToOutlineLevel(token.Ordinal().Value) : default(OutlineLevel);
        }
        else if (word == ResourceStrings.GetString(-1865319199) || word == ResourceStrings.GetString(-1865005909))
        {
            // Both labels give the left indent in twips, 1/20 of a point, so 720 becomes 36
            // points.
            format.SetLeftIndentation(UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips));
        }
        else if (word == ResourceStrings.GetString(-1864907114))
        {
            // The same indent, given in hundredths of a character unit, overwrites any twips value
            // set earlier.
            format.SetLeftIndentation(UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.CharUnit100));
        }
        else if (word == ResourceStrings.GetString(-1864899361) || word == ResourceStrings.GetString(-1864904768))
        {
            // The right indent in twips. A missing parameter sets it to 0.
            format.RightIndentation = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips);
        }
        else if (word == ResourceStrings.GetString(-1864907109))
        {
            format.RightIndentation = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.CharUnit100);
        }
        else if (word == ResourceStrings.GetString(-1865266305))
        {
            // The sign is flipped before the call: a parameter of -360 twips becomes -18 points
            // and then 18, which SetHangingIndentation receives.
            format.SetHangingIndentation(UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips) * -1.0);
        }
        else if (word == ResourceStrings.GetString(-1864907136))
        {
            // The character-unit form of the same negated indent.
            format.SetHangingIndentation(UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.CharUnit100) * -1.0);
        }
        else if (word == ResourceStrings.GetString(-1864899386))
        {
            // Set to true whatever the parameter is. No branch here turns it off.
            format.MirrorIndents = true;
        }
        else if (word == ResourceStrings.GetString(-1864901733))
        {
            // Space before in twips: 240 becomes 12 points.
            format.SpaceBefore = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips);
        }
        else if (word == ResourceStrings.GetString(-1864901758))
        {
            // Any non-zero parameter turns automatic spacing on. A missing parameter counts as 0
            // and turns it off.
            format.SpaceBeforeAuto = token.Ordinal().GetValueOrDefault() != 0;
        }
        else if (word == ResourceStrings.GetString(-1864907019))
        {
            // The character-unit value overwrites the twips value in the same SpaceBefore
            // property.
            format.SpaceBefore = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.CharUnit100);
        }
        else if (word == ResourceStrings.GetString(-1865323459))
        {
            // Space after in twips, written the same way as space before.
            format.SpaceAfter = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips);
        }
        else if (word == ResourceStrings.GetString(-1864901643))
        {
            // Same rule as automatic space before: only a non-zero parameter turns it on.
            format.SpaceAfterAuto = token.Ordinal().GetValueOrDefault() != 0;
        }
        else if (word == ResourceStrings.GetString(-1864907014))
        {
            // Overwrites SpaceAfter in character units.
            format.SpaceAfter = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.CharUnit100);
        }
        else if (word == ResourceStrings.GetString(-1865288840))
        {
            // A bare word with no parameter leaves line spacing untouched.
            if (token.Ordinal().HasValue)
            {
                int spacing = token.Ordinal().Value;
                // The sign picks the rule and the magnitude gives the size: -240 gives Exactly 12
                // points, while 240 or 0 gives AtLeast with 12 or 0 points.
                format.LineSpacingRule = spacing < 0 ? LineSpacingRule.Exactly : LineSpacingRule.AtLeast;
                format.LineSpacing = UnitConverter.ToPoints(Math.Abs(spacing), MeasureUnit2.Twips);
            }
        }
        else if (word == ResourceStrings.GetString(-1864901640))
        {
            // Switches to Multiple only once. A repeated word finds Multiple already set and skips
            // the conversion, so the value is not converted twice.
            if (DocumentEnumMappings.IntToLineSpacingRule(token.Ordinal().GetValueOrDefault()) == LineSpacingRule.Multiple && format.LineSpacingRule != LineSpacingRule.Multiple)
            {
                format.LineSpacingRule = LineSpacingRule.Multiple;
                // Turns the stored points back into twips and then into line units. This depends
                // on an earlier line-spacing word having already set LineSpacing in points;
                // without one, the value already in LineSpacing is converted instead.
                format.LineSpacing = UnitConverter.ToPoints(UnitConverter.FromPoints(format.LineSpacing, MeasureUnit2.Twips), MeasureUnit2.Lines);
            }
        }
        else if (word == ResourceStrings.GetString(-1864901834))
        {
            // This flag and the three after it are only ever set to true here, whatever the
            // parameter.
            format.NoSpaceBetweenParagraphsOfSameStyle = true;
        }
        else if (word == ResourceStrings.GetString(-1864901856))
        {
            format.KeepWithNext = true;
        }
        else if (word == ResourceStrings.GetString(-1864901868))
        {
            format.KeepLinesTogether = true;
        }
        else if (word == ResourceStrings.GetString(-1864901863))
        {
            format.PageBreakBefore = true;
        }
        else if (word == ResourceStrings.GetString(-1864901766) || word == ResourceStrings.GetString(-1864901876))
        {
            // Another on/off pair: widow control is on only for the first label.
            format.WidowControl = token.Label() == ResourceStrings.GetString(-1864901766);
        }
        else if (word == ResourceStrings.GetString(-1864901782))
        {
            // A missing parameter defaults to 1, so the bare word leaves hyphenation on. Only an
            // explicit 0 suppresses it.
            format.SetSuppressAutoHyphens(token.Ordinal().GetValueOrDefault(1) == 0);
        }
    }

    /// <summary>
    /// Applies one character control word to format, using the first branch that matches. Index
    /// parameters are resolved through fontLookup and colorLookup. A null label returns without
    /// changes.
    /// </summary>
    public static void ApplyCharacterControl(RtfToken token, CharacterFormat format, Func<int, FontInfo2> fontLookup, Func<int, Color> colorLookup, FormatStateTracker state)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(format, ResourceStrings.GetString(-1864910553));
        ArgumentValidator.NotNull(colorLookup, ResourceStrings.GetString(-1864910133));
        string word = token.Label();
        if (word == null)
        {
            return;
        }

        if (word == ResourceStrings.GetString(-1864902377) || word == ResourceStrings.GetString(-1864899492))
        {
            // On/off pair: right-to-left is on only for the first label.
            format.RightToLeft = token.Label() == ResourceStrings.GetString(-1864902377);
        }
        else if (word == "f")
        {
            // The font index defaults to 0. If the lookup returns null, both the font name and the
            // tracker stay as they were.
            FontInfo2 font = fontLookup(token.Ordinal().GetValueOrDefault());
            if (font != null)
            {
                format.FontName = font.GetName();
                state.SetCellIndex(font.GetCharset());
            }
        }
        else if (word == ResourceStrings.GetString(-1864899520))
        {
            if (token.Ordinal().HasValue)
            {
                // Size is given in half-points, so 24 becomes 12 points. A bare word changes
                // nothing.
                format.Size = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.HalfPts);
            }
        }
        else if (word == "b")
        {
            // Toggle rule used by bold, italic, strike, caps and hidden: a bare word defaults to 1
            // and turns the property on, while 0 or a negative value turns it off.
            format.Bold = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == "i")
        {
            format.Italic = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == ResourceStrings.GetString(-1864902320))
        {
            // A lookup that returns Color.Empty leaves the font color as it was, unlike the
            // background branch below.
            Color color = colorLookup(token.Ordinal().GetValueOrDefault());
            if (color != Color.Empty)
            {
                format.FontColor = color;
            }
        }
        else if (word == ResourceStrings.GetString(-1864907417) || word == ResourceStrings.GetString(-1864902329))
        {
            // Either label assigns the lookup result directly, even when it is Color.Empty.
            format.BackgroundColor = colorLookup(token.Ordinal().GetValueOrDefault());
        }
        else if (word == ResourceStrings.GetString(-1865399681))
        {
            // An automatic color is treated as Color.Empty. The result then goes to HighlightColor
            // if it counts as a highlight color and to BackgroundColor otherwise.
            Color color = colorLookup(token.Ordinal().GetValueOrDefault());
            if (color.IsAuto())
            {
                color = Color.Empty;
            }
            if (CharacterFormat.IsHighlightColor(color))
            {
                format.HighlightColor = color;
            }
            else
            {
                format.BackgroundColor = color;
            }
        }
        else if (word == ResourceStrings.GetString(-1865399549))
        {
            format.Strikethrough = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == ResourceStrings.GetString(-1864902327))
        {
            format.DoubleStrikethrough = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == ResourceStrings.GetString(-1865342546))
        {
            // Sets only subscript and leaves superscript as it is. The next branch does the same
            // the other way round.
            format.Subscript = true;
        }
        else if (word == ResourceStrings.GetString(-1865341867))
        {
            format.Superscript = true;
        }
        else if (word == ResourceStrings.GetString(-1864907410))
        {
            // This word clears both vertical positions at once.
            format.Subscript = false;
            format.Superscript = false;
        }
        else if (word == ResourceStrings.GetString(-1865397100))
        {
            format.AllCaps = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == ResourceStrings.GetString(-1864902213))
        {
            format.SmallCaps = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == "v")
        {
            format.Hidden = token.Ordinal().GetValueOrDefault(1) > 0;
        }
        else if (word == ResourceStrings.GetString(-1864902225))
        {
            // The underline color is assigned even when the lookup returns Color.Empty.
            format.UnderlineColor = colorLookup(token.Ordinal().GetValueOrDefault());
        }
        else if (word == ResourceStrings.GetString(-1865295404))
        {
            if (token.Ordinal().HasValue)
            {
                // Kerning in half-points. It is only set when a parameter is present.
                format.Kerning = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.HalfPts);
            }
        }
        else if (word == ResourceStrings.GetString(-1864902251))
        {
            if (token.Ordinal().HasValue)
            {
                // Spacing in quarter-points: 4 becomes 1 point. The twips branch below writes the
                // same Spacing property, so whichever word comes last wins.
                format.Spacing = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.QuarterPts);
            }
        }
        else if (word == ResourceStrings.GetString(-1864902247))
        {
            if (token.Ordinal().HasValue)
            {
                format.Spacing = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.Twips);
            }
        }
        else if (word == ResourceStrings.GetString(-1864902261))
        {
            if (token.Ordinal().HasValue)
            {
                // Raises the text by the value in half-points: 6 becomes 3 points.
                format.Position = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.HalfPts);
            }
        }
        else if (word == ResourceStrings.GetString(-1864902158))
        {
            if (token.Ordinal().HasValue)
            {
                // Lowers the text: the value is negated, so 6 becomes -3 points in the same
                // Position property.
                format.Position = UnitConverter.ToPoints(token.Ordinal().Value, MeasureUnit2.HalfPts) * -1.0;
            }
        }
        else if (word == ResourceStrings.GetString(-1864902151))
        {
            if (token.Ordinal().HasValue)
            {
                // The raw parameter is stored as is, with no unit conversion.
                format.Scaling = token.Ordinal().Value;
            }
        }
        else if (word == ResourceStrings.GetString(-1864902168) || word == ResourceStrings.GetString(-1865397184))
        {
            // Both labels ignore a missing parameter or a zero, so the language set earlier
            // survives.
            if (token.Ordinal().HasValue && token.Ordinal().Value != 0)
            {
                format.Language = LanguageMapper.FromLcid(token.Ordinal().Value);
            }
        }
        else if (word == ResourceStrings.GetString(-1864907343))
        {
            // Fixed LCID that the word maps to; any parameter is ignored.
            format.Language = LanguageMapper.FromLcid(1024);
        }
    }

    /// <summary>
    /// Applies one table control word. A label matching none of these branches leaves format
    /// unchanged.
    /// </summary>
    public static void ApplyTableControl(RtfToken token, TableFormat format, Func<int, Color> colorLookup)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(format, ResourceStrings.GetString(-1864896680));
        ArgumentValidator.NotNull(colorLookup, ResourceStrings.GetString(-1864910133));
        string text = token.Label();
        if (text == ResourceStrings.GetString(-1864903138) || text == ResourceStrings.GetString(-1864903165) || text == ResourceStrings.GetString(-1864903160))
        {
            // Uses the keyword parser, not the direction-aware parser that paragraphs use, so
            // right-to-left does not affect table alignment.
            format.Alignment = DocumentEnumMappings.ParseHorizontalAlignmentKeyword(token.Label());
        }
        else if (text == ResourceStrings.GetString(-1864901997))
        {
            // Indent from the left in twips. A missing parameter gives 0.
            format.IndentFromLeft = UnitConverter.ToPoints(token.Ordinal().GetValueOrDefault(), MeasureUnit2.Twips);
        }
        else if (text == ResourceStrings.GetString(-1864907475))
        {
            // Background color is only looked up when an index is present.
            if (token.Ordinal().HasValue)
            {
                format.BackgroundColor = colorLookup(token.Ordinal().Value);
            }
        }
        else if (text == ResourceStrings.GetString(-1864901899))
        {
            // Only a positive parameter turns auto-fit on. A missing parameter counts as 0, which
            // turns it off.
            format.AutomaticallyResizeToFitContents = token.Ordinal().GetValueOrDefault() > 0;
        }
    }

    /// <summary>
    /// Applies one cell control word. A null label returns without changes.
    /// </summary>
    public static void ApplyTableCellControl(RtfToken token, TableCellFormat format, Func<int, Color> colorLookup)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(format, ResourceStrings.GetString(-1864896971));
        ArgumentValidator.NotNull(colorLookup, ResourceStrings.GetString(-1864910133));
        string text = token.Label();
        if (text == null)
        {
            return;
        }

        if (text == ResourceStrings.GetString(-1864902999) || text == ResourceStrings.GetString(-1864903015) || text == ResourceStrings.GetString(-1864903031))
        {
            // Three labels map to a vertical alignment through the shared parser.
            format.VerticalAlignment = DocumentEnumMappings.ParseVerticalAlignment(token.Label());
        }
        else if (text == ResourceStrings.GetString(-1864901930))
        {
            // These two flags only ever move one way here: fit-text is set on and wrap-text is set
            // off.
            format.FitText = true;
        }
        else if (text == ResourceStrings.GetString(-1864901915))
        {
            format.WrapText = false;
        }
        else if (text == ResourceStrings.GetString(-1864903181) || text == ResourceStrings.GetString(-1864903211) || text == ResourceStrings.GetString(-1864903196))
        {
            // Three labels map to a text direction.
            format.TextDirection = DocumentEnumMappings.ParseTableCellTextDirection(token.Label());
        }
        else if (text == ResourceStrings.GetString(-1864901946))
        {
            if (token.Ordinal().HasValue)
            {
                // Color is only looked up when the word carries an index.
                format.BackgroundColor = colorLookup(token.Ordinal().Value);
            }
        }
    }

    /// <summary>
    /// Same shape as ApplyTableCellControl, but with different label ids and with
    /// ParseVerticalAlignmentLabel in place of ParseVerticalAlignment.
    /// </summary>
    public static void ApplyTableCellBorderControl(RtfToken token, TableCellFormat format, Func<int, Color> colorLookup)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(format, ResourceStrings.GetString(-1864896971));
        ArgumentValidator.NotNull(colorLookup, ResourceStrings.GetString(-1864910133));
        string text = token.Label();
        if (text == ResourceStrings.GetString(-1864902919) || text == ResourceStrings.GetString(-1864902935) || text == ResourceStrings.GetString(-1864902951))
        {
            format.VerticalAlignment = DocumentEnumMappings.ParseVerticalAlignmentLabel(token.Label());
        }
        else if (text == ResourceStrings.GetString(-1864901944))
        {
            // Turns wrapping off. Nothing here turns it back on.
            format.WrapText = false;
        }
        else if (text == ResourceStrings.GetString(-1864902343))
        {
            if (token.Ordinal().HasValue)
            {
                format.BackgroundColor = colorLookup(token.Ordinal().Value);
            }
        }
    }

    /// <summary>
    /// Applies one shape property word to attributes, using the first branch that matches. A null
    /// label returns without changes.
    /// </summary>
    public static void ApplyPropertyControl(RtfToken token, ShapeAttributes attributes)
    {
        ArgumentValidator.NotNull(token, ResourceStrings.GetString(-1864910216));
        ArgumentValidator.NotNull(attributes, ResourceStrings.GetString(-1864910575));
        string text = token.Label();
        if (text == null)
        {
            return;
        }

        if (text == ResourceStrings.GetString(-1864902551))
        {
            // The nullable parameter is passed through unchanged, so a word without a number hands
            // null to the setter instead of 0. The margin, rotation, z-index and adjust setters
            // all work this way.
            attributes.SetMarginLeft(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864902565))
        {
            attributes.SetMarginRight(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864902578))
        {
            attributes.SetMarginTop(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864902465))
        {
            attributes.SetMarginBottom(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864900093))
        {
            attributes.SetRotation(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864900780))
        {
            attributes.SetZIndex(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864900775))
        {
            // Boolean branches like this one always pass true. No word handled here clears these
            // attributes.
            attributes.SetIsHidden(true);
        }
        else if (text == ResourceStrings.GetString(-1864900789))
        {
            attributes.SetIsLocked(true);
        }
        else if (text == ResourceStrings.GetString(-1864900824))
        {
            attributes.SetFlipHorizontal(true);
        }
        else if (text == ResourceStrings.GetString(-1864900840))
        {
            attributes.SetFlipVertical(true);
        }
        else if (text == ResourceStrings.GetString(-1864902481))
        {
            attributes.SetIsFilled(true);
        }
        else if (text == ResourceStrings.GetString(-1864902499))
        {
            attributes.SetHasLine(true);
        }
        else if (text == ResourceStrings.GetString(-1864900746))
        {
            attributes.SetHasShadow(true);
        }
        else if (text == ResourceStrings.GetString(-1864900762))
        {
            attributes.SetHasTextBox(true);
        }
        else if (text == ResourceStrings.GetString(-1864902517))
        {
            attributes.SetIsBordered(true);
        }
        else if (text == ResourceStrings.GetString(-1864902405))
        {
            attributes.SetIsTransparent(true);
        }
        else if (text == ResourceStrings.GetString(-1864902423))
        {
            attributes.SetAdjustX(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864902435))
        {
            attributes.SetAdjustY(token.Ordinal());
        }
        else if (text == ResourceStrings.GetString(-1864902464))
        {
            attributes.SetAdjustZ(token.Ordinal());
        }
    }

    /// <summary>
    /// Maps a font charset number to a code page number.
    /// </summary>
    public static int MapCharsetToCodePage(int charset)
    {
        switch (charset)
        {
            // Charset 0 gives 1252, and 128 gives 932.
            case 0:
                return 1252;
            // Charsets 1 and 2 are the only ones that return 0.
            case 1:
                return 0;
            case 2:
                return 0;
            case 77:
                return 10000;
            case 78:
                return 10001;
            case 79:
                return 10003;
            case 80:
                return 10008;
            case 81:
                return 10002;
            case 83:
                return 10005;
            case 84:
                return 10004;
            case 85:
                return 10006;
            case 86:
                return 10081;
            case 87:
                return 10021;
            case 88:
                return 10029;
            case 89:
                return 10007;
            case 128:
                return 932;
            case 129:
                return 949;
            case 130:
                return 1361;
            case 134:
                return 936;
            case 136:
                return 950;
            case 161:
                return 1253;
            case 162:
                return 1254;
            case 163:
                return 1258;
            case 177:
                return 1255;
            case 178:
                return 1256;
            case 186:
                return 1257;
            case 204:
                return 1251;
            case 222:
                return 874;
            case 238:
                return 1250;
            case 254:
                return 437;
            case 255:
                return 850;
            // Any charset without a case, such as 82 or 200, falls back to 1252, the same result
            // as charset 0.
            default:
                return 1252;
        }
    }
}
