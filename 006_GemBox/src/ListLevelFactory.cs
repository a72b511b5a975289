/*
 * Builds the nine-level list definitions that a GemBox.Document list uses, one array for each
 * ListTemplateType value. CreateListLevels is the only public entry point. It routes the type
 * through a switch to one private builder, then sets every non-null level to start at 1. Each
 * builder fills all nine slots by hand, and level index i always gets a left indent of 36 × (i +
 * 1), so indents run 36, 72 … 324. The numbered builders differ from each other only in level 0's
 * number style, alignment and closing character, and the bullet builders differ only in level 0's
 * marker and font; levels 1–8 follow one shared pattern per family. CreateIndentation and
 * CreateFont build a new ParagraphProperties or TextStyle on every call, so each level is given
 * its own object.
 */
using System;
using GemBox.Document;
using GemBox.Document.StyleImplementation;

/// <summary>
/// Holds no fields, so results never depend on earlier calls. Every call builds new ListLevelStyle
/// objects, and a caller can change a returned array without affecting arrays returned later.
/// </summary>
internal static class ListLevelFactory
{
    /// <summary>
    /// Creates list template per specified ListTemplateType.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns>Newly created list levels.</returns>
    public static ListLevelStyle[] CreateListLevels(ListTemplateType type)
    {
        // Throws ArgumentException from inside this call for any value outside the fourteen
        // handled cases, before any start value is set.
        ListLevelStyle[] listLevels = CreateListTemplate(type);

        // Every builder returns nine entries, so this loop runs nine times. The null-conditional
        // call below skips an empty slot instead of throwing NullReferenceException.
        for (int i = 0; i < listLevels.Length; i++)
        {
            ListLevelStyle listLevel = listLevels[i];
            // The start value is applied here once rather than inside each builder, so all
            // fourteen templates and all nine levels get the same start of 1. A new template added
            // to the switch picks this up without extra code.
            listLevel?.SetStartAt(1);
        }

        // Returns the same array the builder created, now with start values set; nothing is
        // cached, so the next call builds a fresh one.
        return listLevels;
    }

    /// <summary>
    /// Maps each enum value to exactly one builder. Every case returns, so there is no fallthrough,
    /// and the default case is the only path that does not produce an array.
    /// </summary>
    private static ListLevelStyle[] CreateListTemplate(ListTemplateType type)
    {
        switch (type)
        {
            case ListTemplateType.NumberWithDot:
                return CreateNumberWithDot();

            case ListTemplateType.NumberWithBracket:
                return CreateNumberWithBracket();

            case ListTemplateType.UpperRomanNumberWithDot:
                return CreateUpperRomanNumberWithDot();

            case ListTemplateType.UpperLetterWithDot:
                return CreateUpperLetterWithDot();

            case ListTemplateType.LowerLetterWithBracket:
                return CreateLowerLetterWithBracket();

            case ListTemplateType.LowerLetterWithDot:
                return CreateLowerLetterWithDot();

            case ListTemplateType.LowerRomanNumberWithDot:
                return CreateLowerRomanNumberWithDot();

            case ListTemplateType.Bullet:
                return CreateBullet();

            case ListTemplateType.BulletCircle:
                return CreateBulletCircle();

            case ListTemplateType.BulletSquare:
                return CreateBulletSquare();

            case ListTemplateType.BulletDiamonds:
                return CreateBulletDiamonds();

            case ListTemplateType.BulletArrow:
                return CreateBulletArrow();

            case ListTemplateType.BulletCheckmark:
                return CreateBulletCheckmark();

            // None still yields a full nine-level array, so callers get the same shape as for
            // numbered or bulleted templates and can index levels 0–8 the same way.
            case ListTemplateType.None:
                return CreateNone();
            // Reached for any value not listed above, including an integer cast to
            // ListTemplateType. Passing nameof(type) makes the exception name the offending
            // argument.
            default:
                throw new ArgumentException("Specified list template does not exist.", nameof(type));
        }
    }

    /// <summary>
    /// Used by every level of every builder. The callers always pass a left indent that is a
    /// multiple of 36, and a second value of 18, except 9 for levels 2, 5 and 8 of the seven
    /// numbered templates.
    /// </summary>
    private static ParagraphProperties CreateIndentation(double leftIndent, double hangingIndent)
    {
        ParagraphProperties paragraphProperties = new ParagraphProperties();
        // Across all templates the left indent grows by 36 per level; for example, level index 4
        // gets 36 × 5 = 180 and index 8 gets 36 × 9 = 324.
        paragraphProperties.SetLeftIndent(leftIndent);
        // The argument named hangingIndent is passed unchanged to SetSpecialIndent, so the second
        // number each builder passes is the exact special-indent value the library receives.
        paragraphProperties.SetSpecialIndent(hangingIndent);
        return paragraphProperties;
    }

    private static TextStyle CreateFont(string fontName)
    {
        TextStyle textStyle = new TextStyle();
        // A new FontsData is built on every call, so two levels naming the same font still hold
        // separate objects.
        textStyle.SetFontSet(new FontsData(fontName));
        return textStyle;
    }

    /// <summary>
    /// Numbered template with a period after each counter. Level 0 never calls SetNumberStyle and
    /// keeps whatever style a new ListLevelStyle starts with. The levels then cycle default,
    /// LowerLetter, LowerRoman in groups of three, so index k uses the style of index k mod 3.
    /// </summary>
    private static ListLevelStyle[] CreateNumberWithDot()
    {
        // Nine slots, indices 0–8, matching the %1–%9 placeholders used in the level texts below.
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        // In the list level text format used by Word documents, %1 stands for the counter of level
        // 1. The period after it is literal text.
        result[0].SetText("%1.");
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        // From here, every third level, at indices 1, 4 and 7, uses LowerLetter with a plain
        // left-aligned 72/108/144-style indent pair of 36 × (i + 1) and 18.
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        // Indices 2, 5 and 8 are the LowerRoman levels. They are the only levels in this template
        // that change alignment or use 9 as the second indent value.
        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        // Right alignment sets the counter against the right edge of its space instead of the
        // left.
        result[2].SetAlignment(HorizontalAlignment.Right);
        // Left indent 108 = 36 × 3 for index 2. The second value 9 is half the 18 used by the
        // left-aligned levels around it.
        result[2].SetIndentation(CreateIndentation(108, 9));

        // Levels 3–5 repeat levels 0–2 with the left indent raised by 108, and levels 6–8 repeat
        // them again, raised by 216.
        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        // Index 6 takes the default style again, like indices 0 and 3, with left indent 36 × 7 =
        // 252.
        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        // The last level ends at 324 = 36 × 9; no slot beyond index 8 is used.
        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        // Every slot is filled, so the null check in CreateListLevels never skips an entry from
        // this builder.
        return result;
    }

    /// <summary>
    /// Matches CreateNumberWithDot slot for slot, except that level 0's text closes its counter
    /// with a bracket. Levels 1–8 still end in a period.
    /// </summary>
    private static ListLevelStyle[] CreateNumberWithBracket()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        // The bracket is literal text after the %1 placeholder. Deeper levels keep "%2." through
        // "%9.", so only the top level shows the bracket.
        result[0].SetText("%1)");
        result[0].SetIndentation(CreateIndentation(36, 18));

        // From here to the end of the method the levels are the same as in CreateNumberWithDot.
        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    /// <summary>
    /// Same nine-level pattern as the other numbered templates, with level 0 switched to UpperRoman
    /// and right-aligned.
    /// </summary>
    private static ListLevelStyle[] CreateUpperRomanNumberWithDot()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        // Only levels 0, 2, 5 and 8 use a roman style here; level 0 is upper case and the rest are
        // lower case.
        result[0].SetNumberStyle(NumberStyle.UpperRoman);
        result[0].SetText("%1.");
        // Right-aligned like the LowerRoman levels, yet it keeps the 36/18 indent pair rather than
        // the 9 that indices 2, 5 and 8 use.
        result[0].SetAlignment(HorizontalAlignment.Right);
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        // From index 3 on, this builder matches CreateNumberWithDot slot for slot, including the
        // default style at 3 and 6.
        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    /// <summary>
    /// Numbered template whose top level counts with UpperLetter. Only level 0 differs from
    /// CreateNumberWithDot.
    /// </summary>
    private static ListLevelStyle[] CreateUpperLetterWithDot()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        // Unlike the UpperRoman template, this level keeps the default alignment with the usual
        // 36/18 indent pair.
        result[0].SetNumberStyle(NumberStyle.UpperLetter);
        result[0].SetText("%1.");
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    /// <summary>
    /// Top level uses LowerLetter with a bracket. Level 1 also uses LowerLetter, so the first two
    /// levels share a counter style and are told apart by the closing character and 36 more left
    /// indent.
    /// </summary>
    private static ListLevelStyle[] CreateLowerLetterWithBracket()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.LowerLetter);
        result[0].SetText("%1)");
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        // Same style as level 0 but closed with a period rather than a bracket.
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    /// <summary>
    /// Top level uses LowerLetter with a period. Level 1 is also LowerLetter with a period, so the
    /// first two levels have the same marker format and differ only in left indent, 36 versus 72.
    /// </summary>
    private static ListLevelStyle[] CreateLowerLetterWithDot()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        // Level 0 is the only slot that differs from CreateNumberWithDot.
        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.LowerLetter);
        result[0].SetText("%1.");
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    /// <summary>
    /// Numbered template that starts with LowerRoman at level 0. Index 2 uses the same style, so
    /// LowerRoman counters appear at indices 0, 2, 5 and 8.
    /// </summary>
    private static ListLevelStyle[] CreateLowerRomanNumberWithDot()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.LowerRoman);
        result[0].SetText("%1.");
        // Right-aligned like the other roman levels, but with the 36/18 indent pair instead of 9,
        // as in the UpperRoman template.
        result[0].SetAlignment(HorizontalAlignment.Right);
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.LowerLetter);
        result[1].SetText("%2.");
        result[1].SetIndentation(CreateIndentation(72, 18));

        // From here on the levels are the same as in CreateNumberWithDot.
        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.LowerRoman);
        result[2].SetText("%3.");
        result[2].SetAlignment(HorizontalAlignment.Right);
        result[2].SetIndentation(CreateIndentation(108, 9));

        result[3] = new ListLevelStyle();
        result[3].SetText("%4.");
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.LowerLetter);
        result[4].SetText("%5.");
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.LowerRoman);
        result[5].SetText("%6.");
        result[5].SetAlignment(HorizontalAlignment.Right);
        result[5].SetIndentation(CreateIndentation(216, 9));

        result[6] = new ListLevelStyle();
        result[6].SetText("%7.");
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.LowerLetter);
        result[7].SetText("%8.");
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.LowerRoman);
        result[8].SetText("%9.");
        result[8].SetAlignment(HorizontalAlignment.Right);
        result[8].SetIndentation(CreateIndentation(324, 9));

        return result;
    }

    private static ListLevelStyle[] CreateBullet()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        // Every bullet level, including indices 2, 5 and 8, uses 18 as the second indent value and
        // keeps the default alignment.
        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        // A private-use code point, so the glyph shown depends on the font set for this level
        // below.
        result[0].SetText("\uF0B7");
        result[0].SetIndentation(CreateIndentation(36, 18));
        // The TextStyle from CreateFont is handed to SetShading. Each level gets its own TextStyle
        // because CreateFont builds a new one on every call.
        result[0].SetShading(CreateFont("Symbol"));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        // A plain letter o, not a private-use code point, paired with the font named below.
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        // Index 3 repeats index 0's marker and font, starting the second group of three.
        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        // All nine slots are filled, each with a different left indent from 36 to 324.
        return result;
    }

    /// <summary>
    /// Same as CreateBullet from level 1 onward. Level 0 uses level 1's letter o and font, so the
    /// first two levels have identical markers and differ only in indent.
    /// </summary>
    private static ListLevelStyle[] CreateBulletCircle()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        result[0].SetText("o");
        result[0].SetIndentation(CreateIndentation(36, 18));
        result[0].SetShading(CreateFont("Courier New"));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        return result;
    }

    /// <summary>
    /// Level 0 uses the same code point and font as index 2, so the top and third levels share a
    /// marker. The rest matches CreateBullet.
    /// </summary>
    private static ListLevelStyle[] CreateBulletSquare()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        result[0].SetText("\uF0A7");
        result[0].SetIndentation(CreateIndentation(36, 18));
        result[0].SetShading(CreateFont("Wingdings"));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        return result;
    }

    private static ListLevelStyle[] CreateBulletDiamonds()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        result[0].SetText("\uF0B6");
        result[0].SetIndentation(CreateIndentation(36, 18));
        result[0].SetShading(CreateFont("Wingdings"));

        // Levels 1–8 repeat the shared three-level bullet cycle unchanged.
        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        return result;
    }

    private static ListLevelStyle[] CreateBulletArrow()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        result[0].SetText("\uF0E8");
        result[0].SetIndentation(CreateIndentation(36, 18));
        result[0].SetShading(CreateFont("Wingdings"));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        return result;
    }

    private static ListLevelStyle[] CreateBulletCheckmark()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.Bullet);
        result[0].SetText("\uF0FC");
        result[0].SetIndentation(CreateIndentation(36, 18));
        result[0].SetShading(CreateFont("Wingdings"));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.Bullet);
        result[1].SetText("o");
        result[1].SetIndentation(CreateIndentation(72, 18));
        result[1].SetShading(CreateFont("Courier New"));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.Bullet);
        result[2].SetText("\uF0A7");
        result[2].SetIndentation(CreateIndentation(108, 18));
        result[2].SetShading(CreateFont("Wingdings"));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.Bullet);
        result[3].SetText("\uF0B7");
        result[3].SetIndentation(CreateIndentation(144, 18));
        result[3].SetShading(CreateFont("Symbol"));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.Bullet);
        result[4].SetText("o");
        result[4].SetIndentation(CreateIndentation(180, 18));
        result[4].SetShading(CreateFont("Courier New"));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.Bullet);
        result[5].SetText("\uF0A7");
        result[5].SetIndentation(CreateIndentation(216, 18));
        result[5].SetShading(CreateFont("Wingdings"));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.Bullet);
        result[6].SetText("\uF0B7");
        result[6].SetIndentation(CreateIndentation(252, 18));
        result[6].SetShading(CreateFont("Symbol"));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.Bullet);
        result[7].SetText("o");
        result[7].SetIndentation(CreateIndentation(288, 18));
        result[7].SetShading(CreateFont("Courier New"));

        // Last slot of the cycle; its code point and font match indices 2 and 5.
        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.Bullet);
        result[8].SetText("\uF0A7");
        result[8].SetIndentation(CreateIndentation(324, 18));
        result[8].SetShading(CreateFont("Wingdings"));

        return result;
    }

    /// <summary>
    /// Unnumbered template. All nine levels set NumberStyle.None and take their text from the same
    /// resource lookup, so they differ only in left indent.
    /// </summary>
    private static ListLevelStyle[] CreateNone()
    {
        ListLevelStyle[] result = new ListLevelStyle[9];

        result[0] = new ListLevelStyle();
        result[0].SetNumberStyle(NumberStyle.None);
        // The level text comes from ResourceStrings, keyed by a fixed integer rather than a
        // literal. All nine levels pass the same key.
        result[0].SetText(ResourceStrings.GetString(-1865220374));
        result[0].SetIndentation(CreateIndentation(36, 18));

        result[1] = new ListLevelStyle();
        result[1].SetNumberStyle(NumberStyle.None);
        result[1].SetText(ResourceStrings.GetString(-1865220374));
        result[1].SetIndentation(CreateIndentation(72, 18));

        result[2] = new ListLevelStyle();
        result[2].SetNumberStyle(NumberStyle.None);
        result[2].SetText(ResourceStrings.GetString(-1865220374));
        // Unlike the numbered templates, index 2 keeps 18 as its second indent value; no level in
        // this template sets an alignment.
        result[2].SetIndentation(CreateIndentation(108, 18));

        result[3] = new ListLevelStyle();
        result[3].SetNumberStyle(NumberStyle.None);
        result[3].SetText(ResourceStrings.GetString(-1865220374));
        result[3].SetIndentation(CreateIndentation(144, 18));

        result[4] = new ListLevelStyle();
        result[4].SetNumberStyle(NumberStyle.None);
        result[4].SetText(ResourceStrings.GetString(-1865220374));
        result[4].SetIndentation(CreateIndentation(180, 18));

        result[5] = new ListLevelStyle();
        result[5].SetNumberStyle(NumberStyle.None);
        result[5].SetText(ResourceStrings.GetString(-1865220374));
        result[5].SetIndentation(CreateIndentation(216, 18));

        result[6] = new ListLevelStyle();
        result[6].SetNumberStyle(NumberStyle.None);
        result[6].SetText(ResourceStrings.GetString(-1865220374));
        result[6].SetIndentation(CreateIndentation(252, 18));

        result[7] = new ListLevelStyle();
        result[7].SetNumberStyle(NumberStyle.None);
        result[7].SetText(ResourceStrings.GetString(-1865220374));
        result[7].SetIndentation(CreateIndentation(288, 18));

        result[8] = new ListLevelStyle();
        result[8].SetNumberStyle(NumberStyle.None);
        result[8].SetText(ResourceStrings.GetString(-1865220374));
        // The final level sits at 324, matching the deepest left indent of every other template.
        result[8].SetIndentation(CreateIndentation(324, 18));

        // Returned with all nine slots filled. CreateListLevels still sets a start of 1 on each
        // level, even though their number style is None.
        return result;
    }
}
