using System;
using System.Globalization;
using System.IO;
using System.Text;


internal sealed class FieldCodeParser
{
    private readonly string text;
    private int start;
    private FieldCodeParser.FieldCode currentKind;
    private int end = -1;

    public FieldCodeParser(string text)
    {
        this.text = text ?? throw new ArgumentNullException(StringTable.GetLabel(-535504960));
    }

    public FieldCodeParser.FieldCode GetCurrentKind()
    {
        return this.currentKind;
    }

    private void SetCurrentKind(FieldCodeParser.FieldCode value)
    {
        this.currentKind = value;
    }

    public string CurrentToken()
    {
        // The token spans start..end inclusive, so the length is end - start + 1; valid only after
        // MoveNext has returned true.
        return this.text.Substring(this.start, this.end - this.start + 1);
    }

    /// <summary>
    /// Advances to the next token: either a run of literal text or one '&amp;' code. Returns false
    /// once the whole text has been consumed; an empty text yields no tokens.
    /// </summary>
    public bool MoveNext()
    {
        if (this.end + 1 >= this.text.Length)
        {
            return false;
        }
        this.end++;
        this.start = this.end;
        this.SetCurrentKind(FieldCodeParser.FieldCode.None);
        while (this.end < this.text.Length)
        {
            // A '&' after the token's first character ends the token, so the next call starts on
            // that '&'. The check against the previous character keeps "&&" together as one
            // escaped ampersand.
            if (this.end > this.start && this.text[this.end] == '&')
            {
                if (this.end <= 0 || this.text[this.end - 1] != '&')
                {
                    this.end--;
                    return true;
                }
            }
            // For a code token, the text after '&' is re-parsed as it grows one character at a
            // time; the longest prefix that still parses is kept.
            if (this.text[this.start] == '&')
            {
                FieldCodeParser.FieldCode code = ParseCode(this.text.Substring(this.start + 1, this.end - this.start));
                // The token already matched a code and adding this character breaks the match, so
                // the token is cut just before it. Example: "&12abc" grows "1", "12" (FontSize),
                // then "12a" fails, giving "&12" followed by "abc".
                if (this.GetCurrentKind() != FieldCodeParser.FieldCode.None && code == FieldCodeParser.FieldCode.None)
                {
                    this.end--;
                    return true;
                }
                this.SetCurrentKind(code);
            }
            this.end++;
        }
        // Reaching the end of the text leaves end one past the last character; pulling it back
        // keeps the inclusive span used by CurrentToken.
        this.end--;
        return true;
    }

    /// <summary>
    /// Maps the text after '&amp;' to a code. Null or empty maps to None, and anything unrecognised
    /// also maps to None, which the caller treats as the end of the code.
    /// </summary>
    private static FieldCodeParser.FieldCode ParseCode(string code)
    {
        if (code != null)
        {
            switch (code.Length)
            {
                case 1:
                    switch (code[0])
                    {
                        case '&':
                            return FieldCodeParser.FieldCode.Ampersand;
                        case '+':
                            return FieldCodeParser.FieldCode.AddToPage;
                        case '-':
                            return FieldCodeParser.FieldCode.SubstractFromPage;
                        case 'A':
                            return FieldCodeParser.FieldCode.TabName;
                        case 'B':
                            return FieldCodeParser.FieldCode.Bold;
                        case 'C':
                            return FieldCodeParser.FieldCode.Center;
                        case 'D':
                            return FieldCodeParser.FieldCode.Date;
                        case 'E':
                            return FieldCodeParser.FieldCode.DoubleUnderline;
                        case 'F':
                            return FieldCodeParser.FieldCode.FileName;
                        case 'G':
                            return FieldCodeParser.FieldCode.Picture;
                        case 'H':
                            return FieldCodeParser.FieldCode.Shadow;
                        case 'I':
                            return FieldCodeParser.FieldCode.Italic;
                        case 'L':
                            return FieldCodeParser.FieldCode.Left;
                        case 'N':
                            return FieldCodeParser.FieldCode.TotalPages;
                        case 'O':
                            return FieldCodeParser.FieldCode.Outline;
                        case 'P':
                            return FieldCodeParser.FieldCode.CurrentPage;
                        case 'R':
                            return FieldCodeParser.FieldCode.Right;
                        case 'S':
                            return FieldCodeParser.FieldCode.Strikethrough;
                        case 'T':
                            return FieldCodeParser.FieldCode.Time;
                        case 'U':
                            return FieldCodeParser.FieldCode.Underline;
                        case 'X':
                            return FieldCodeParser.FieldCode.Superscript;
                        case 'Y':
                            return FieldCodeParser.FieldCode.Subscript;
                        case 'Z':
                            return FieldCodeParser.FieldCode.FilePath;
                    }
                    break;
                // Longer codes only match the exact labels below; lengths 8, 10, 11 and 15 are
                // checked before the quoted-font and number rules.
                case 8:
                    if (code == StringTable.GetLabel(-535504901))
                    {
                        return FieldCodeParser.FieldCode.Bold;
                    }
                    break;
                case 11:
                    if (code == StringTable.GetLabel(-535504918))
                    {
                        return FieldCodeParser.FieldCode.Regular;
                    }
                    break;
                case 10:
                    if (code == StringTable.GetLabel(-535505124))
                    {
                        return FieldCodeParser.FieldCode.Italic;
                    }
                    break;
                case 15:
                    if (code == StringTable.GetLabel(-535505139))
                    {
                        return FieldCodeParser.FieldCode.BoldItalic;
                    }
                    break;
            }
        }
        if (string.IsNullOrEmpty(code))
        {
            return FieldCodeParser.FieldCode.None;
        }
        // A quoted code such as "Arial,Bold" holds a font name; a comma after the third character
        // marks a font and style pair, and other quoted text counts as Regular.
        if (code.Length > 3 && code[0] == '"' && code[code.Length - 1] == '"')
        {
            if (code.IndexOf(',') > 2)
            {
                return FieldCodeParser.FieldCode.FontName;
            }
            return FieldCodeParser.FieldCode.Regular;
        }
        if (code[code.Length - 1] == '\n')
        {
            return FieldCodeParser.FieldCode.None;
        }
        int number;
        // NumberStyles.None accepts only digits, so signs, spaces and separators do not count as a
        // font size.
        if (int.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out number))
        {
            return FieldCodeParser.FieldCode.FontSize;
        }
        // A 'K' followed by six characters is a colour. Six hex digits qualify, and so does a '-'
        // or '+' in the third position, even when the rest is not hex.
        if (code[0] == 'K' && code.Length == 7)
        {
            if (int.TryParse(code.Substring(1, 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number) || code[3] == '-' || code[3] == '+')
            {
                return FieldCodeParser.FieldCode.TextFontColor;
            }
        }
        return FieldCodeParser.FieldCode.None;
    }

    public enum FieldCode
    {
        None = 0,
        CurrentPage = 1,
        TotalPages = 2,
        FontSize = 3,
        TextFontColor = 4,
        Strikethrough = 5,
        Superscript = 6,
        Subscript = 7,
        Center = 8,
        Left = 9,
        Date = 10,
        Time = 11,
        Picture = 12,
        Underline = 13,
        DoubleUnderline = 14,
        Right = 15,
        FilePath = 16,
        FileName = 17,
        TabName = 18,
        AddToPage = 19,
        SubstractFromPage = 20,
        FontName = 21,
        Bold = 22,
        Regular = 23,
        Italic = 24,
        BoldItalic = 25,
        Outline = 26,
        Shadow = 27,
        Ampersand = 28,
    }
}
