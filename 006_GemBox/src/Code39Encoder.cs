/// <summary>
/// Turns Value into a string of bar patterns, one pattern per character, with a separator between
/// patterns. Encode rebuilds the pattern table and the extended substitution map and strips the
/// wrapping string from the input. It optionally appends a modulo-43 check character and wraps the
/// data. In extended mode it replaces characters that lack a direct pattern with their substitution
/// sequence. A missed lookup surfaces as the exception from calling ToString on the null that
/// Hashtable returns for an absent key, and it is reported through Fail.
/// </summary>
internal sealed class Code39Encoder
    : ValidatedText
    , IBarcodeEncoder
{
    /// <summary>
    /// Keyed by boxed char; FillPatterns refills it on each Encode, and it is cleared again at the
    /// end.
    /// </summary>
    private readonly System.Collections.Hashtable patterns = new();
    /// <summary>
    /// Keyed by one-character strings rather than chars, so a character must be converted with
    /// ToString before lookup.
    /// </summary>
    private readonly System.Collections.Hashtable extendedMap = new();
    private readonly bool extended;
    private readonly bool withChecksum;
    /// <summary>
    /// When true, the data is always wrapped. When false, it is wrapped only if Value already
    /// contains an asterisk.
    /// </summary>
    private bool enabled = true;
    /// <summary>
    /// Only Value is set here; extended mode and the check character stay off.
    /// </summary>
    public Code39Encoder(string text) {
        Value = text;
    }public Code39Encoder(string text, bool extended) {
        Value = text;
        this.extended = extended;
    }public Code39Encoder(string text, bool extended, bool withChecksum) {
        Value = text;
        this.extended = extended;
        this.withChecksum = withChecksum;
    }
    public bool GetEnabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }private string Encode() {
        // Both tables must be filled before ComputeCheckChar runs, because it calls
        // ExpandExtended, which reads both.
        FillPatterns();
        FillExtendedMap();
        // Input containing an asterisk stays wrapped even when wrapping is disabled. The wrapping
        // string is removed from the text below and added back only around the whole data.
        bool addStartStop = GetEnabled() || StringExtensions.Contains(Value, '*');
        string result;
        int i;
        string data;
        string text = Value.Replace(ResourceStrings.GetString(-1865220933), string.Empty);
        // The check character is computed from the stripped text alone and appended before
        // wrapping, so the wrapping string never affects it.
        data = text + (withChecksum ? ComputeCheckChar(text).ToString() : string.Empty);
        if (addStartStop) {
            data = ResourceStrings.GetString(-1865220933) + data + ResourceStrings.GetString(-1865220933);
        }
        if (extended) {
            // Each character without a direct pattern is replaced by its mapped sequence. Without
            // this step, such a character reaches the loop below and fails.
            ExpandExtended(ref data);
        }
        result = string.Empty;
        string source = data;
        char current;
        // Each character, including those of the wrapping string, is looked up on its own.
        for (i = 0; i < source.Length; i++) {
            current = source[i];
            try {
                // A missing key makes the Hashtable indexer return null, and ToString on null
                // throws. The catch reports the miss through Fail.
                result += patterns[current].ToString();
                // Every pattern is followed by the separator, including the last one.
                result += ResourceStrings.GetString(-1865221961);
            }
            catch {
                // The message depends only on the extended flag, not on the offending character.
                if (extended) {
                    Fail(ResourceStrings.GetString(-1865224706));
                }
                else {
                    Fail(ResourceStrings.GetString(-1865224750));
                }
            }
        }
        // Trims the last character, which belongs to the separator appended after the final
        // pattern.
        result = result.Substring(0, result.Length - 1);
        // The table is refilled on the next Encode, so clearing it only empties it between calls.
        patterns.Clear();
        return result;
    }private void FillPatterns() {
        // Clearing first lets Add run on every Encode without duplicate-key exceptions.
        patterns.Clear();
        // There is one entry per supported character: ten digits, 26 letters, seven symbols and
        // the asterisk, 44 in all.
        patterns.Add('0', ResourceStrings.GetString(-1865225174));
        patterns.Add('1', ResourceStrings.GetString(-1865225209));
        patterns.Add('2', ResourceStrings.GetString(-1865225100));
        patterns.Add('3', ResourceStrings.GetString(-1865225119));
        patterns.Add('4', ResourceStrings.GetString(-1865225122));
        patterns.Add('5', ResourceStrings.GetString(-1865225141));
        patterns.Add('6', ResourceStrings.GetString(-1865225032));
        patterns.Add('7', ResourceStrings.GetString(-1865225067));
        patterns.Add('8', ResourceStrings.GetString(-1865225086));
        patterns.Add('9', ResourceStrings.GetString(-1865224961));
        patterns.Add('A', ResourceStrings.GetString(-1865224980));
        patterns.Add('B', ResourceStrings.GetString(-1865224999));
        patterns.Add('C', ResourceStrings.GetString(-1865227466));
        patterns.Add('D', ResourceStrings.GetString(-1865227485));
        patterns.Add('E', ResourceStrings.GetString(-1865227504));
        patterns.Add('F', ResourceStrings.GetString(-1865227507));
        patterns.Add('G', ResourceStrings.GetString(-1865227398));
        patterns.Add('H', ResourceStrings.GetString(-1865227433));
        patterns.Add('I', ResourceStrings.GetString(-1865227452));
        patterns.Add('J', ResourceStrings.GetString(-1865227343));
        patterns.Add('K', ResourceStrings.GetString(-1865227346));
        patterns.Add('L', ResourceStrings.GetString(-1865227365));
        patterns.Add('M', ResourceStrings.GetString(-1865227384));
        patterns.Add('N', ResourceStrings.GetString(-1865227291));
        patterns.Add('O', ResourceStrings.GetString(-1865227310));
        patterns.Add('P', ResourceStrings.GetString(-1865227313));
        patterns.Add('Q', ResourceStrings.GetString(-1865227716));
        patterns.Add('R', ResourceStrings.GetString(-1865227735));
        patterns.Add('S', ResourceStrings.GetString(-1865227770));
        patterns.Add('T', ResourceStrings.GetString(-1865227661));
        patterns.Add('U', ResourceStrings.GetString(-1865227680));
        patterns.Add('V', ResourceStrings.GetString(-1865227683));
        patterns.Add('W', ResourceStrings.GetString(-1865227702));
        patterns.Add('X', ResourceStrings.GetString(-1865227609));
        patterns.Add('Y', ResourceStrings.GetString(-1865227628));
        patterns.Add('Z', ResourceStrings.GetString(-1865227647));
        patterns.Add('-', ResourceStrings.GetString(-1865227522));
        patterns.Add('.', ResourceStrings.GetString(-1865227541));
        patterns.Add(' ', ResourceStrings.GetString(-1865227560));
        patterns.Add('$', ResourceStrings.GetString(-1865227979));
        patterns.Add('/', ResourceStrings.GetString(-1865227998));
        patterns.Add('+', ResourceStrings.GetString(-1865228001));
        patterns.Add('%', ResourceStrings.GetString(-1865228020));
        patterns.Add('*', ResourceStrings.GetString(-1865227911));
    }private void FillExtendedMap() {
        // Cleared first because Hashtable.Add throws on a key that is already present.
        extendedMap.Clear();
        // Control characters 0 to 31 are keyed by their char codes, each converted to a
        // one-character string.
        extendedMap.Add(System.Convert.ToChar(0).ToString(), ResourceStrings.GetString(-1865227946));
        extendedMap.Add(System.Convert.ToChar(1).ToString(), ResourceStrings.GetString(-1865227939));
        extendedMap.Add(System.Convert.ToChar(2).ToString(), ResourceStrings.GetString(-1865227964));
        extendedMap.Add(System.Convert.ToChar(3).ToString(), ResourceStrings.GetString(-1865227957));
        extendedMap.Add(System.Convert.ToChar(4).ToString(), ResourceStrings.GetString(-1865227854));
        extendedMap.Add(System.Convert.ToChar(5).ToString(), ResourceStrings.GetString(-1865227847));
        extendedMap.Add(System.Convert.ToChar(6).ToString(), ResourceStrings.GetString(-1865227872));
        extendedMap.Add(System.Convert.ToChar(7).ToString(), ResourceStrings.GetString(-1865227881));
        extendedMap.Add(System.Convert.ToChar(8).ToString(), ResourceStrings.GetString(-1865227874));
        extendedMap.Add(System.Convert.ToChar(9).ToString(), ResourceStrings.GetString(-1865227899));
        extendedMap.Add(System.Convert.ToChar(10).ToString(), ResourceStrings.GetString(-1865227892));
        extendedMap.Add(System.Convert.ToChar(11).ToString(), ResourceStrings.GetString(-1865227789));
        extendedMap.Add(System.Convert.ToChar(12).ToString(), ResourceStrings.GetString(-1865227782));
        extendedMap.Add(System.Convert.ToChar(13).ToString(), ResourceStrings.GetString(-1865227807));
        extendedMap.Add(System.Convert.ToChar(14).ToString(), ResourceStrings.GetString(-1865227800));
        extendedMap.Add(System.Convert.ToChar(15).ToString(), ResourceStrings.GetString(-1865227809));
        extendedMap.Add(System.Convert.ToChar(16).ToString(), ResourceStrings.GetString(-1865227834));
        extendedMap.Add(System.Convert.ToChar(17).ToString(), ResourceStrings.GetString(-1865227827));
        extendedMap.Add(System.Convert.ToChar(18).ToString(), ResourceStrings.GetString(-1865228236));
        extendedMap.Add(System.Convert.ToChar(19).ToString(), ResourceStrings.GetString(-1865228229));
        extendedMap.Add(System.Convert.ToChar(20).ToString(), ResourceStrings.GetString(-1865228254));
        extendedMap.Add(System.Convert.ToChar(21).ToString(), ResourceStrings.GetString(-1865228247));
        extendedMap.Add(System.Convert.ToChar(22).ToString(), ResourceStrings.GetString(-1865228272));
        extendedMap.Add(System.Convert.ToChar(23).ToString(), ResourceStrings.GetString(-1865228281));
        extendedMap.Add(System.Convert.ToChar(24).ToString(), ResourceStrings.GetString(-1865228274));
        extendedMap.Add(System.Convert.ToChar(25).ToString(), ResourceStrings.GetString(-1865228171));
        extendedMap.Add(System.Convert.ToChar(26).ToString(), ResourceStrings.GetString(-1865228164));
        extendedMap.Add(System.Convert.ToChar(27).ToString(), ResourceStrings.GetString(-1865228189));
        extendedMap.Add(System.Convert.ToChar(28).ToString(), ResourceStrings.GetString(-1865228182));
        extendedMap.Add(System.Convert.ToChar(29).ToString(), ResourceStrings.GetString(-1865228207));
        extendedMap.Add(System.Convert.ToChar(30).ToString(), ResourceStrings.GetString(-1865228200));
        extendedMap.Add(System.Convert.ToChar(31).ToString(), ResourceStrings.GetString(-1865228209));
        // The keys from here on are resource strings, and a duplicate among them would make Add
        // throw.
        extendedMap.Add(ResourceStrings.GetString(-1865220801), ResourceStrings.GetString(-1865228106));
        extendedMap.Add(ResourceStrings.GetString(-1865220860), ResourceStrings.GetString(-1865228099));
        extendedMap.Add(ResourceStrings.GetString(-1865220759), ResourceStrings.GetString(-1865228124));
        extendedMap.Add(ResourceStrings.GetString(-1865220674), ResourceStrings.GetString(-1865228117));
        extendedMap.Add(ResourceStrings.GetString(-1865220733), ResourceStrings.GetString(-1865228142));
        extendedMap.Add(ResourceStrings.GetString(-1865220632), ResourceStrings.GetString(-1865228135));
        extendedMap.Add(ResourceStrings.GetString(-1865221059), ResourceStrings.GetString(-1865228160));
        extendedMap.Add(ResourceStrings.GetString(-1865221118), ResourceStrings.GetString(-1865228041));
        extendedMap.Add(ResourceStrings.GetString(-1865221033), ResourceStrings.GetString(-1865228034));
        extendedMap.Add(ResourceStrings.GetString(-1865220933), ResourceStrings.GetString(-1865228059));
        extendedMap.Add(ResourceStrings.GetString(-1865220968), ResourceStrings.GetString(-1865228052));
        extendedMap.Add(ResourceStrings.GetString(-1865220891), ResourceStrings.GetString(-1865228077));
        extendedMap.Add(ResourceStrings.GetString(-1865223420), ResourceStrings.GetString(-1865228070));
        extendedMap.Add(ResourceStrings.GetString(-1865223597), ResourceStrings.GetString(-1865228095));
        extendedMap.Add(ResourceStrings.GetString(-1865223504), ResourceStrings.GetString(-1865228088));
        extendedMap.Add(ResourceStrings.GetString(-1865223523), ResourceStrings.GetString(-1865226433));
        extendedMap.Add(ResourceStrings.GetString(-1865223430), ResourceStrings.GetString(-1865226458));
        extendedMap.Add(ResourceStrings.GetString(-1865223481), ResourceStrings.GetString(-1865226451));
        extendedMap.Add(ResourceStrings.GetString(-1865223900), ResourceStrings.GetString(-1865226476));
        extendedMap.Add(ResourceStrings.GetString(-1865222408), ResourceStrings.GetString(-1865226469));
        extendedMap.Add(ResourceStrings.GetString(-1865222459), ResourceStrings.GetString(-1865226494));
        extendedMap.Add(ResourceStrings.GetString(-1865222878), ResourceStrings.GetString(-1865226487));
        extendedMap.Add(ResourceStrings.GetString(-1865222897), ResourceStrings.GetString(-1865226384));
        extendedMap.Add(ResourceStrings.GetString(-1865222804), ResourceStrings.GetString(-1865226393));
        extendedMap.Add(ResourceStrings.GetString(-1865225984), ResourceStrings.GetString(-1865226386));
        extendedMap.Add(ResourceStrings.GetString(-1865225875), ResourceStrings.GetString(-1865226411));
        extendedMap.Add(ResourceStrings.GetString(-1865225910), ResourceStrings.GetString(-1865226404));
        extendedMap.Add(ResourceStrings.GetString(-1865225833), ResourceStrings.GetString(-1865226429));
        extendedMap.Add(ResourceStrings.GetString(-1865222735), ResourceStrings.GetString(-1865226422));
        extendedMap.Add(ResourceStrings.GetString(-1865223935), ResourceStrings.GetString(-1865226319));
        extendedMap.Add(ResourceStrings.GetString(-1865222754), ResourceStrings.GetString(-1865226312));
        extendedMap.Add(ResourceStrings.GetString(-1865222661), ResourceStrings.GetString(-1865226321));
        extendedMap.Add(ResourceStrings.GetString(-1865222696), ResourceStrings.GetString(-1865226346));
        extendedMap.Add(ResourceStrings.GetString(-1865223131), ResourceStrings.GetString(-1865226339));
        extendedMap.Add(ResourceStrings.GetString(-1865223166), ResourceStrings.GetString(-1865226364));
        extendedMap.Add(ResourceStrings.GetString(-1865223057), ResourceStrings.GetString(-1865226357));
        extendedMap.Add(ResourceStrings.GetString(-1865223092), ResourceStrings.GetString(-1865226254));
        extendedMap.Add(ResourceStrings.GetString(-1865222999), ResourceStrings.GetString(-1865226247));
        extendedMap.Add(ResourceStrings.GetString(-1865222922), ResourceStrings.GetString(-1865226272));
        extendedMap.Add(ResourceStrings.GetString(-1865222957), ResourceStrings.GetString(-1865226281));
        extendedMap.Add(ResourceStrings.GetString(-1865225424), ResourceStrings.GetString(-1865226274));
        extendedMap.Add(ResourceStrings.GetString(-1865225443), ResourceStrings.GetString(-1865226299));
        extendedMap.Add(ResourceStrings.GetString(-1865225350), ResourceStrings.GetString(-1865226292));
        extendedMap.Add(ResourceStrings.GetString(-1865225401), ResourceStrings.GetString(-1865226701));
        extendedMap.Add(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865226694));
        extendedMap.Add(ResourceStrings.GetString(-1865225343), ResourceStrings.GetString(-1865226719));
        extendedMap.Add(ResourceStrings.GetString(-1865225234), ResourceStrings.GetString(-1865226712));
        extendedMap.Add(ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865226721));
        extendedMap.Add(ResourceStrings.GetString(-1865225688), ResourceStrings.GetString(-1865226746));
        extendedMap.Add(ResourceStrings.GetString(-1865225611), ResourceStrings.GetString(-1865226739));
        extendedMap.Add(ResourceStrings.GetString(-1865225646), ResourceStrings.GetString(-1865226636));
        extendedMap.Add(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865226629));
        extendedMap.Add(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865226654));
        extendedMap.Add(ResourceStrings.GetString(-1865225479), ResourceStrings.GetString(-1865226647));
        extendedMap.Add(ResourceStrings.GetString(-1865225530), ResourceStrings.GetString(-1865226672));
        extendedMap.Add(ResourceStrings.GetString(-1865225949), ResourceStrings.GetString(-1865226681));
        // Code 127 is keyed by its char code, like the control characters.
        extendedMap.Add(System.Convert.ToChar(127).ToString(), ResourceStrings.GetString(-1865226674));
    }private void ExpandExtended(ref string text) {
        string expanded = string.Empty;
        string source = text;
        // Characters that have a pattern are copied as they are. Any other character is replaced
        // by its map entry.
        for (int i = 0; i < source.Length; i++) {
            char current = source[i];
            try {
                // This serves only as a presence test: a missing pattern throws and sends control
                // to the map lookup.
                patterns[current].ToString();
                expanded += current.ToString();
            }
            catch {
                object replacement = extendedMap[current.ToString()];
                // A character absent from both tables is reported through Fail and left out of the
                // expansion.
                if (replacement == null) {
                    if (extended) {
                        Fail(ResourceStrings.GetString(-1865224706));
                    }
                    else {
                        Fail(ResourceStrings.GetString(-1865224750));
                    }
                }
                else {
                    expanded += replacement.ToString();
                }
            }
        }
        // The result replaces the caller's string through the ref parameter.
        text = expanded;
    }private char ComputeCheckChar(string text) {
        // A character's value is its index in this alphabet. The sum of the indices modulo 43
        // selects the check character from the same alphabet.
        string alphabet = ResourceStrings.GetString(-1865226571);
        int sum = 0;
        // Expansion runs even when extended mode is off. It changes only this parameter, not
        // Encode's text.
        ExpandExtended(ref text);
        string source = text;
        for (int i = 0; i < source.Length; i++) {
            char current = source[i];
            // IndexOf returns -1 for a character that is not in the alphabet, which lowers the sum
            // by one.
            sum += alphabet.IndexOf(current.ToString(), System.StringComparison.Ordinal);
        }
        // For example, indices 10, 20 and 30 sum to 60, and 60 % 43 = 17, so alphabet[17] is
        // returned.
        return alphabet[sum % 43];
    }
    /// <summary>
    /// Returns the full encoded pattern string, and each call rebuilds the tables.
    /// </summary>
    protected override string BuildName() {
        return Encode();
    }
}
