/*
 * Turns text into a string of Codabar bar patterns. BuildName calls DoEncode, which rejects an
 * empty description and fills the character-to-pattern table. It then wraps text that has numeric
 * characters at both ends in guard characters, checks that every character has a pattern, and
 * joins the patterns with a separator. The table exists only during one encode and is cleared
 * before DoEncode returns.
 */
using System.Collections;

internal sealed class CodabarEncoder : ValidatedText, IBarcodeEncoder
{
    /// <summary>
    /// Filled by DoPopulate at the start of every encode and emptied at the end.
    /// </summary>
    private readonly Hashtable patterns = new Hashtable();
    private bool addGuards = true;

    public CodabarEncoder(string text) => this.cewq = text;

    public bool GetAddGuards() => this.addGuards;

    public void SetAddGuards(bool value) => this.addGuards = value;

    private string DoEncode()
    {
        if (this.GetDescription().Length is 0)
            throw new EncodingException(ResourceStrings.GetString(-1865222122));

        DoPopulate();

        string result;
        var text = this.cewq;

        // Guards are added only when both ends are numeric. char.IsNumber accepts any Unicode
        // numeric character, so text that already starts or ends with a letter such as A–D is left
        // unchanged.
        if (this.GetAddGuards() && char.IsNumber(text[0]) && char.IsNumber(text[text.Length - 1]))
            text = ResourceStrings.GetString(-1865222029) + text + ResourceStrings.GetString(-1865222029);

        foreach (var c in text)
        {
            // Validation runs over the guarded text, so the guard characters must also be in the
            // table.
            if (!this.patterns.ContainsKey(c))
                this.Fail(ResourceStrings.GetString(-1865222021));
        }

        result = string.Empty;
        foreach (var ch in text)
        {
            result += this.patterns[ch].ToString();
            result += ResourceStrings.GetString(-1865221961);
        }

        // Trims one character from the end, where the separator that was appended after the final
        // pattern sits.
        result = result.Remove(result.Length - 1);

        this.patterns.Clear();

        return result;
    }

    private void DoPopulate()
    {
        // Clearing first stops Hashtable.Add from throwing on a duplicate key when old entries
        // remain.
        this.patterns.Clear();
        this.patterns.Add('0', ResourceStrings.GetString(-1865221953));
        this.patterns.Add('1', ResourceStrings.GetString(-1865221969));
        this.patterns.Add('2', ResourceStrings.GetString(-1865221985));
        this.patterns.Add('3', ResourceStrings.GetString(-1865222001));
        this.patterns.Add('4', ResourceStrings.GetString(-1865221889));
        this.patterns.Add('5', ResourceStrings.GetString(-1865221905));
        this.patterns.Add('6', ResourceStrings.GetString(-1865221921));
        this.patterns.Add('7', ResourceStrings.GetString(-1865221937));
        this.patterns.Add('8', ResourceStrings.GetString(-1865220289));
        this.patterns.Add('9', ResourceStrings.GetString(-1865220305));
        this.patterns.Add('-', ResourceStrings.GetString(-1865220321));
        this.patterns.Add('$', ResourceStrings.GetString(-1865220337));
        this.patterns.Add(':', ResourceStrings.GetString(-1865220225));
        this.patterns.Add('/', ResourceStrings.GetString(-1865220242));
        this.patterns.Add('.', ResourceStrings.GetString(-1865220259));
        this.patterns.Add('+', ResourceStrings.GetString(-1865220276));
        this.patterns.Add('A', ResourceStrings.GetString(-1865220167));
        this.patterns.Add('B', ResourceStrings.GetString(-1865220184));
        this.patterns.Add('C', ResourceStrings.GetString(-1865220217));
        this.patterns.Add('D', ResourceStrings.GetString(-1865220106));
        // Lowercase a–d reuse the uppercase patterns, so start/stop letters are accepted in either
        // case.
        this.patterns.Add('a', ResourceStrings.GetString(-1865220167));
        this.patterns.Add('b', ResourceStrings.GetString(-1865220184));
        this.patterns.Add('c', ResourceStrings.GetString(-1865220217));
        this.patterns.Add('d', ResourceStrings.GetString(-1865220106));
    }

    protected override string BuildName() => this.DoEncode();
}
