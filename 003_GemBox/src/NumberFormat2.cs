/*
 * Formats values with a number-format pattern split into up to four sections, positive, negative,
 * zero and text, each parsed into a NumberSection. GetFormat caches one instance per pattern
 * string in a static dictionary, and two special patterns share a TextFormatter that ignores
 * sections. Format picks a section through GetSection from the value's sign or from a section's
 * own qen()/qed() test, and the cell overload first resolves formula cells to their cached result
 * type.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class NumberFormat2
{
    private string pattern;

    private NumberSection positiveSection;

    private NumberSection zeroSection;

    private NumberSection negativeSection;

    private NumberSection textSection;

    private int sectionCount;

    private NumberFormat2(string pat)
    {
        this.pattern = pat;
        // Each regex match is one section; a match ending with the separator label loses that
        // final character, and a section that fails to parse is stored as null.
        MatchCollection colpts = SectionRegex.Matches(pat);
        List<NumberSection> list = new List<NumberSection>();
        foreach (Match match in colpts)
        {
            try
            {
                string section = match.Groups[0].Value;
                if (section.EndsWith(StringTable.GetLabel(-535713547)))
                {
                    section = section.Substring(0, section.Length - 1);
                }
                list.Add(new NumberSection(section));
            }
            catch (Exception)
            {
                list.Add(null);
            }
        }
        this.sectionCount = list.Count;
        // Sections come in pattern order positive, negative, zero, text, so with three the third
        // is the zero section. Fewer than four leave the text section as IgnorePattern, and past
        // four only the first four are kept. With no matches, the default branch reads list[0] of
        // an empty list and throws ArgumentOutOfRangeException.
        switch (this.sectionCount)
        {
            case 1:
                this.positiveSection = list[0];
                this.negativeSection = null;
                this.zeroSection = null;
                this.textSection = IgnorePattern;
                break;
            case 2:
                this.positiveSection = list[0];
                this.negativeSection = list[1];
                this.zeroSection = null;
                this.textSection = IgnorePattern;
                break;
            case 3:
                this.positiveSection = list[0];
                this.negativeSection = list[1];
                this.zeroSection = list[2];
                this.textSection = IgnorePattern;
                break;
            case 4:
            default:
                this.positiveSection = list[0];
                this.negativeSection = list[1];
                this.zeroSection = list[2];
                this.textSection = list[3];
                break;
        }
    }

    /// <summary>
    /// Static fields initialise in textual order, so SectionRegex and IgnorePattern must stay above
    /// NullInstance, whose construction runs the base constructor that uses them.
    /// </summary>
    private static readonly Regex SectionRegex = new Regex(NumberSection.qdy.ToString() + StringTable.GetLabel(-535705409), RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

    private static readonly NumberSection IgnorePattern = new NumberSection(StringTable.GetLabel(-535718328));

    private static readonly NumberFormat2 NullInstance = new TextFormatter();

    private static Dictionary<string, NumberFormat2> cache = [];

    public static NumberFormat2 GetFormat(string pat)
    {
        NumberFormat2 format = null;
        // Entries are never evicted; repeated calls with the same pattern return the same object.
        if (cache.ContainsKey(pat))
        {
            format = cache[pat];
        }
        if (format == null)
        {
            if (pat.Equals(StringTable.GetLabel(-535630928)) || pat.Equals(StringTable.GetLabel(-535718328)))
            {
                format = NullInstance;
            }
            else
            {
                format = new NumberFormat2(pat);
            }
            cache.Add(pat, format);
        }
        return format;
    }

    public virtual FormatResult Format(object value)
    {
        if (zb.sfl(value))
        {
            double number;
            // A failed parse leaves number at 0.
            double.TryParse(value.ToString(), out number);
            if (number < 0d)
            {
                // An unconditional negative section, with an unconditional positive one too when
                // there are two sections, gets the absolute value because that section supplies
                // its own sign: -5 with two plain sections passes 5. With one section, negatives
                // keep their sign through the positive section.
                if ((sectionCount == 2 && !positiveSection.qen() && !negativeSection.qen()) || (sectionCount == 3 && !negativeSection.qen()) || (sectionCount == 4 && !negativeSection.qen()))
                {
                    return negativeSection.qel(-number);
                }
            }
            return GetSection(number).qel(number);
        }
        if (value is DateTime dateTime)
        {
            double doubleValue = DateValueHelper.axga(dateTime);
            if (DateValueHelper.axgp(doubleValue))
            {
                return GetSection(doubleValue).qel(dateTime);
            }
            throw new ArgumentException(StringTable.GetLabel(-535705429));
        }
        // Everything else goes to the text section, which is IgnorePattern when the pattern has
        // fewer than four sections.
        return textSection.qel(value);
    }

    private FormatResult Format(DateTime obj, double date)
    {
        return GetSection(date).qel(obj);
    }

    public FormatResult Format(External.NPOI.SS.UserModel.ICell cell)
    {
        switch (GetCellType(cell))
        {
            case External.NPOI.SS.UserModel.CellType.Blank:
                return Format(string.Empty);
            case External.NPOI.SS.UserModel.CellType.Boolean:
                return Format(cell.BooleanCellValue);
            case External.NPOI.SS.UserModel.CellType.Numeric:
                double cellValue = cell.NumericCellValue;
                // A numeric cell whose section has a Custom matcher is shown as a date when
                // DateValueHelper.axgp accepts the number, and as the label text otherwise.
                if (GetSection(cellValue).qem() == CharSetMatcher.Custom)
                {
                    if (DateValueHelper.axgp(cellValue))
                    {
                        return Format(cell.DateCellValue, cellValue);
                    }
                    return Format(StringTable.GetLabel(-535705394));
                }
                return Format(cellValue);
            case External.NPOI.SS.UserModel.CellType.String:
                return Format(cell.StringCellValue);
            default:
                return Format(StringTable.GetLabel(-535571465));
        }
    }

    private NumberSection GetSection(object value)
    {
        if (zb.sfl(value))
        {
            double number;
            double.TryParse(value.ToString(), out number);
            // One section: it is used unless its condition fails, in which case a new section
            // built from a label is used.
            if (sectionCount == 1)
            {
                if (!positiveSection.qen() || (positiveSection.qen() && positiveSection.qed(number)))
                {
                    return positiveSection;
                }
                return new NumberSection(StringTable.GetLabel(-535630928));
            }
            else if (sectionCount == 2)
            {
                // Two sections: zero and positives go to an unconditional positive section, so 0
                // formats with the first section.
                if ((!positiveSection.qen() && number >= 0) || (positiveSection.qen() && positiveSection.qed(number)))
                {
                    return positiveSection;
                }
                else if (!negativeSection.qen() || (negativeSection.qen() && negativeSection.qed(number)))
                {
                    return negativeSection;
                }
                return new NumberSection(StringTable.GetLabel(-535705552));
            }
            else
            {
                // Three or four sections: 0 passes neither sign test and falls to the zero
                // section. Example: with plain sections, 5 uses positive, -5 negative and 0 zero.
                if ((!positiveSection.qen() && number > 0d) || (positiveSection.qen() && positiveSection.qed(number)))
                {
                    return positiveSection;
                }
                else if ((!negativeSection.qen() && number < 0d) || (negativeSection.qen() && negativeSection.qed(number)))
                {
                    return negativeSection;
                }
                return zeroSection;
            }
        }
        // Non-numeric values throw; Format sends a DateTime here as its double value.
        throw new ArgumentException(StringTable.GetLabel(-535705500));
    }

    public static External.NPOI.SS.UserModel.CellType GetCellType(External.NPOI.SS.UserModel.ICell cell)
    {
        // Formula cells report the type of their cached result, so a formula formats like the
        // value it produced.
        External.NPOI.SS.UserModel.CellType cachedFormulaResultType = cell.CellType;
        if (cachedFormulaResultType == External.NPOI.SS.UserModel.CellType.Formula)
        {
            cachedFormulaResultType = cell.CachedFormulaResultType;
        }
        return cachedFormulaResultType;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Equality and hash depend on the pattern string only, the same key the cache uses.
        if (obj is NumberFormat2)
        {
            NumberFormat2 other = (NumberFormat2)obj;
            return pattern.Equals(other.pattern);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return pattern.GetHashCode();
    }

    public override string ToString()
    {
        return pattern;
    }

    internal sealed class TextFormatter : NumberFormat2
    {
        public TextFormatter() : base(StringTable.GetLabel(-535630928)) { }
        /// <summary>
        /// Ignores sections and formats any value as text through TextFormatEngine.
        /// </summary>
        public override FormatResult Format(object value)
        {
            string text = new TextFormatEngine().urv(value);
            return new FormatResult(true, text, Brush3.EmptyColor);
        }
    }
}
