/// <summary>
/// Turns Arabic-script text into presentation-form characters, one output char per input char,
/// except that a lam followed by an alef merges into one glyph. The static constructor builds three
/// tables: charForms, keyed by base letters and by each of their presentation forms; the lam-alef
/// ligature table, keyed by (lam &lt;&lt; 16) | alef; and the set of chars the ligature entries
/// hold. Shape walks the string once, finds the nearest neighbours on each side that
/// FontUtils.IsSpecialChar does not flag, and picks a form from whether those neighbours join.
/// ShapeWithBoundary shapes a fragment together with its neighbouring chars from surrounding text,
/// then removes them again.
/// </summary>
internal static class ArabicShaper
{
    /// <summary>
    /// Each letter maps to its form set. Shape reads GetSecond when nothing joins, GetThird when
    /// only the next char joins, GetFifth when only the previous one joins and GetFourth when both
    /// do. '\0' in a slot means the letter has no such form.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<char, FiveChars> charForms;

    /// <summary>
    /// Keys are (lam &lt;&lt; 16) | alef, matching the lookup in Shape: 0x0644 &lt;&lt; 16 is
    /// 105119744, and adding 0x0622 gives 105121314.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<int, LigatureFormSet> ligatures;

    /// <summary>
    /// Filled from the ligature entries. ShapeWithBoundary checks the boundary char and the last
    /// shaped char against it.
    /// </summary>
    private static readonly System.Collections.Generic.HashSet<char> ligatureChars;

    static ArabicShaper()
    {
        // Some rows share forms: the 'ڤ' and 'ڥ' rows are identical after the key, and 'ڨ' reuses
        // the forms of 'ق'. This matters when the forms are registered as keys below.
        ArabicShaper.charForms = new System.Collections.Generic.Dictionary<char, FiveChars>() { { 'ء', new FiveChars('ء', 'ﺀ', '\0', '\0', '\0') }, { 'آ', new FiveChars('آ', 'ﺁ', '\0', '\0', 'ﺂ') }, { 'أ', new FiveChars('أ', 'ﺃ', '\0', '\0', 'ﺄ') },
            { 'ؤ', new FiveChars('ؤ', 'ﺅ', '\0', '\0', 'ﺆ') }, { 'إ', new FiveChars('إ', 'ﺇ', '\0', '\0', 'ﺈ') }, { 'ئ', new FiveChars('ئ', 'ﺉ', 'ﺋ', 'ﺌ', 'ﺊ') }, { 'ا', new FiveChars('ا', 'ﺍ', '\0', '\0', 'ﺎ') },
            { 'ب', new FiveChars('ب', 'ﺏ', 'ﺑ', 'ﺒ', 'ﺐ') }, { 'ة', new FiveChars('ة', 'ﺓ', '\0', '\0', 'ﺔ') }, { 'ت', new FiveChars('ت', 'ﺕ', 'ﺗ', 'ﺘ', 'ﺖ') }, { 'ث', new FiveChars('ث', 'ﺙ', 'ﺛ', 'ﺜ', 'ﺚ') },
            { 'ج', new FiveChars('ج', 'ﺝ', 'ﺟ', 'ﺠ', 'ﺞ') }, { 'ح', new FiveChars('ح', 'ﺡ', 'ﺣ', 'ﺤ', 'ﺢ') }, { 'خ', new FiveChars('خ', 'ﺥ', 'ﺧ', 'ﺨ', 'ﺦ') }, { 'د', new FiveChars('د', 'ﺩ', '\0', '\0', 'ﺪ') },
            { 'ذ', new FiveChars('ذ', 'ﺫ', '\0', '\0', 'ﺬ') }, { 'ر', new FiveChars('ر', 'ﺭ', '\0', '\0', 'ﺮ') }, { 'ز', new FiveChars('ز', 'ﺯ', '\0', '\0', 'ﺰ') }, { 'س', new FiveChars('س', 'ﺱ', 'ﺳ', 'ﺴ', 'ﺲ') },
            { 'ش', new FiveChars('ش', 'ﺵ', 'ﺷ', 'ﺸ', 'ﺶ') }, { 'ص', new FiveChars('ص', 'ﺹ', 'ﺻ', 'ﺼ', 'ﺺ') }, { 'ض', new FiveChars('ض', 'ﺽ', 'ﺿ', 'ﻀ', 'ﺾ') }, { 'ط', new FiveChars('ط', 'ﻁ', 'ﻃ', 'ﻄ', 'ﻂ') },
            { 'ظ', new FiveChars('ظ', 'ﻅ', 'ﻇ', 'ﻈ', 'ﻆ') }, { 'ع', new FiveChars('ع', 'ﻉ', 'ﻋ', 'ﻌ', 'ﻊ') }, { 'غ', new FiveChars('غ', 'ﻍ', 'ﻏ', 'ﻐ', 'ﻎ') }, { 'ـ', new FiveChars('ـ', 'ـ', '\0', '\0', '\0') },
            { 'ف', new FiveChars('ف', 'ﻑ', 'ﻓ', 'ﻔ', 'ﻒ') }, { 'ق', new FiveChars('ق', 'ﻕ', 'ﻗ', 'ﻘ', 'ﻖ') }, { 'ك', new FiveChars('ك', 'ﻙ', 'ﻛ', 'ﻜ', 'ﻚ') }, { 'ل', new FiveChars('ل', 'ﻝ', 'ﻟ', 'ﻠ', 'ﻞ') },
            { 'م', new FiveChars('م', 'ﻡ', 'ﻣ', 'ﻤ', 'ﻢ') }, { 'ن', new FiveChars('ن', 'ﻥ', 'ﻧ', 'ﻨ', 'ﻦ') }, { 'ه', new FiveChars('ه', 'ﻩ', 'ﻫ', 'ﻬ', 'ﻪ') }, { 'و', new FiveChars('و', 'ﻭ', '\0', '\0', 'ﻮ') },
            { 'ى', new FiveChars('ى', 'ﻯ', '\0', '\0', 'ﻰ') }, { 'ي', new FiveChars('ي', 'ﻱ', 'ﻳ', 'ﻴ', 'ﻲ') }, { 'ٹ', new FiveChars('ٹ', 'ﭦ', 'ﭨ', 'ﭩ', 'ﭧ') }, { 'ٺ', new FiveChars('ٺ', 'ﭞ', 'ﭠ', 'ﭡ', 'ﭟ') },
            { 'ٻ', new FiveChars('ٻ', 'ﭒ', 'ﭔ', 'ﭕ', 'ﭓ') }, { 'پ', new FiveChars('پ', 'ﭖ', 'ﭘ', 'ﭙ', 'ﭗ') }, { 'ٿ', new FiveChars('ٿ', 'ﭢ', 'ﭤ', 'ﭥ', 'ﭣ') }, { 'ڀ', new FiveChars('ڀ', 'ﭚ', 'ﭜ', 'ﭝ', 'ﭛ') },
            { 'ڃ', new FiveChars('ڃ', 'ﭶ', 'ﭸ', 'ﭹ', 'ﭷ') }, { 'ڄ', new FiveChars('ڄ', 'ﭲ', 'ﭴ', 'ﭵ', 'ﭳ') }, { 'چ', new FiveChars('چ', 'ﭺ', 'ﭼ', 'ﭽ', 'ﭻ') }, { 'ڇ', new FiveChars('ڇ', 'ﭾ', 'ﮀ', 'ﮁ', 'ﭿ') },
            { 'ڈ', new FiveChars('ڈ', 'ﮈ', '\0', '\0', 'ﮉ') }, { 'ڌ', new FiveChars('ڌ', 'ﮄ', '\0', '\0', 'ﮅ') }, { 'ڍ', new FiveChars('ڍ', 'ﮂ', '\0', '\0', 'ﮃ') }, { 'ڎ', new FiveChars('ڎ', 'ﮆ', '\0', '\0', 'ﮇ') },
            { 'ڑ', new FiveChars('ڑ', 'ﮌ', '\0', '\0', 'ﮍ') }, { 'ژ', new FiveChars('ژ', 'ﮊ', '\0', '\0', 'ﮋ') }, { 'ڤ', new FiveChars('ڤ', 'ﭪ', 'ﭬ', 'ﭭ', 'ﭫ') }, { 'ڥ', new FiveChars('ڥ', 'ﭪ', 'ﭬ', 'ﭭ', 'ﭫ') },
            { 'ڦ', new FiveChars('ڦ', 'ﭮ', 'ﭰ', 'ﭱ', 'ﭯ') }, { 'ڨ', new FiveChars('ڨ', 'ﻕ', 'ﻗ', 'ﻘ', 'ﻖ') }, { 'ک', new FiveChars('ک', 'ﮎ', 'ﮐ', 'ﮑ', 'ﮏ') }, { 'ڭ', new FiveChars('ڭ', 'ﯓ', 'ﯕ', 'ﯖ', 'ﯔ') },
            { 'گ', new FiveChars('گ', 'ﮒ', 'ﮔ', 'ﮕ', 'ﮓ') }, { 'ڱ', new FiveChars('ڱ', 'ﮚ', 'ﮜ', 'ﮝ', 'ﮛ') }, { 'ڳ', new FiveChars('ڳ', 'ﮖ', 'ﮘ', 'ﮙ', 'ﮗ') }, { 'ں', new FiveChars('ں', 'ﮞ', '\0', '\0', 'ﮟ') },
            { 'ڻ', new FiveChars('ڻ', 'ﮠ', 'ﮢ', 'ﮣ', 'ﮡ') }, { 'ھ', new FiveChars('ھ', 'ﮪ', 'ﮬ', 'ﮭ', 'ﮫ') }, { 'ۀ', new FiveChars('ۀ', 'ﮤ', '\0', '\0', 'ﮥ') }, { 'ہ', new FiveChars('ہ', 'ﮦ', 'ﮨ', 'ﮩ', 'ﮧ') },
            { 'ۅ', new FiveChars('ۅ', 'ﯠ', '\0', '\0', 'ﯡ') }, { 'ۆ', new FiveChars('ۆ', 'ﯙ', '\0', '\0', 'ﯚ') }, { 'ۇ', new FiveChars('ۇ', 'ﯗ', '\0', '\0', 'ﯘ') }, { 'ۈ', new FiveChars('ۈ', 'ﯛ', '\0', '\0', 'ﯜ') },
            { 'ۉ', new FiveChars('ۉ', 'ﯢ', '\0', '\0', 'ﯣ') }, { 'ۋ', new FiveChars('ۋ', 'ﯞ', '\0', '\0', 'ﯟ') }, { 'ی', new FiveChars('ی', 'ﯼ', 'ﯾ', 'ﯿ', 'ﯽ') }, { 'ې', new FiveChars('ې', 'ﯤ', 'ﯦ', 'ﯧ', 'ﯥ') },
            { 'ے', new FiveChars('ے', 'ﮮ', '\0', '\0', 'ﮯ') }, { 'ۓ', new FiveChars('ۓ', 'ﮰ', '\0', '\0', 'ﮱ') } };
        ArabicShaper.ligatures = new System.Collections.Generic.Dictionary<int, LigatureFormSet>() { { 105121314, new LigatureFormSet('ل', 'آ', 'ﻵ', '\0', '\0', 'ﻶ') }, { 105121315, new LigatureFormSet('ل', 'أ', 'ﻷ', '\0', '\0', 'ﻸ') },
            { 105121317, new LigatureFormSet('ل', 'إ', 'ﻹ', '\0', '\0', 'ﻺ') }, { 105121319, new LigatureFormSet('ل', 'ا', 'ﻻ', '\0', '\0', 'ﻼ') } };
        ArabicShaper.ligatureChars = new System.Collections.Generic.HashSet<char>();

        // Values is copied into a list first because AddForm adds keys to charForms, and changing
        // a dictionary while enumerating it throws. Registering each form as a key lets text that
        // already holds presentation forms be shaped again with the same form set.
        foreach (var forms in new System.Collections.Generic.List<FiveChars>(ArabicShaper.charForms.Values))
        {
            // A form that is already a key is kept, so the first row or slot to register a shared
            // form wins. For example, the tatweel row's second slot equals its own key and is
            // skipped.
            ArabicShaper.AddForm(forms.GetThird(), forms);
            ArabicShaper.AddForm(forms.GetFourth(), forms);
            ArabicShaper.AddForm(forms.GetSecond(), forms);
            ArabicShaper.AddForm(forms.GetFifth(), forms);
        }

        // The ligature table gets the same copy-first walk. The non-'\0' values of these four
        // getters become the ligature chars.
        foreach (var forms in new System.Collections.Generic.List<LigatureFormSet>(ArabicShaper.ligatures.Values))
        {
            ArabicShaper.AddLigatureChar(forms.GetFirst());
            ArabicShaper.AddLigatureChar(forms.GetFourth());
            ArabicShaper.AddLigatureChar(forms.GetSecond());
            ArabicShaper.AddLigatureChar(forms.GetFifth());
        }
    }

    /// <summary>
    /// Skips '\0' placeholders and never overwrites an existing key, so a base letter keeps its own
    /// row.
    /// </summary>
    private static void AddForm(char form, FiveChars forms)
    {
        if (form != '\0' && !ArabicShaper.charForms.ContainsKey(form))
        {
            ArabicShaper.charForms[form] = forms;
        }
    }

    /// <summary>
    /// The '\0' placeholders of empty slots are never added.
    /// </summary>
    private static void AddLigatureChar(char form)
    {
        if (form != '\0' && !ArabicShaper.ligatureChars.Contains(form))
        {
            ArabicShaper.ligatureChars.Add(form);
        }
    }

    /// <summary>
    /// before and after are the chars next to value in the surrounding text, and they are shaped
    /// with it only to settle how its edge chars join. A before char that is a ligature char is not
    /// prepended at all, so it neither affects the first char nor is stripped later.
    /// </summary>
    public static string ShapeWithBoundary(string value, System.Nullable<char> before, System.Nullable<char> after)
    {
        if (before.HasValue && !ArabicShaper.IsLigatureChar(before.Value))
        {
            value = before.ToString() + value;
        }

        if (after.HasValue)
        {
            value = value + after.ToString();
        }

        var text = ArabicShaper.Shape(value);

        if (before.HasValue && !ArabicShaper.IsLigatureChar(before.Value))
        {
            text = text.Substring(1);
        }

        // When the shaped text ends in a ligature char, the last char is kept, because a lam
        // ending value may have merged with an alef passed as after into one glyph, and cutting it
        // would drop that lam.
        if (after.HasValue && !ArabicShaper.IsLigatureChar(text[text.Length - 1]))
        {
            text = text.Substring(0, text.Length - 1);
        }

        return text;
    }

    private static bool IsLigatureChar(char value)
    {
        return ArabicShaper.ligatureChars.Contains(value);
    }

    /// <summary>
    /// Chars with no entry in charForms pass through unchanged. A letter's form depends on its
    /// neighbours in the original value, not on what was already written to the output.
    /// </summary>
    public static string Shape(string value)
    {
        Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898438852));
        if (value.Length == 0)
        {
            return value;
        }

        char next;
        int index1;
        int num;
        FiveChars forms1;
        int index2;
        char previous;
        char shaped;

        var length = value.Length;
        // The capacity is enough: each char yields one output char, and a lam-alef pair yields one
        // glyph plus the flagged chars between the two letters.
        var stringBuilder = new System.Text.StringBuilder(value.Length);
        for (num = 0; num < length; ++num)
        {
            var current = value[num];
            if (!ArabicShaper.charForms.TryGetValue(current, out forms1))
            {
                stringBuilder.Append(current);
            }
            else
            {
                // Walks left past chars flagged by FontUtils.IsSpecialChar to the nearest other
                // char; index2 ends at -1 when there is none. index1 starts just after the current
                // char for the rightward walk.
                index2 = num - 1;
                for (index1 = num + 1; index2 >= 0; --index2)
                {
                    if (!FontUtils.IsSpecialChar(value, index2))
                    {
                        break;
                    }
                }

                // The previous char counts as joining only if it is in charForms and has a
                // GetThird form. Example: after 'د', whose GetThird is '\0', the next letter is
                // shaped as if nothing came before it.
                if (index2 >= 0 && ArabicShaper.charForms.TryGetValue(value[index2], out var forms2) && forms2.GetThird() != '\0' &&
                    (forms2.GetThird() != '\0' || forms1.GetFourth() != '\0'))
                {
                    previous = value[index2];

                    // The rightward skip is the same in both branches; index1 ends at length when
                    // only flagged chars follow.
                    while (index1 < length && FontUtils.IsSpecialChar(value, index1))
                    {
                        ++index1;
                    }
                }
                else
                {
                    previous = '\0';

                    while (index1 < length && FontUtils.IsSpecialChar(value, index1))
                    {
                        ++index1;
                    }
                }

                // The next char joins if it has a GetFourth or GetFifth form, or if it is U+0640
                // (tatweel), whose row has only a GetSecond form.
                if (index1 < length && ArabicShaper.charForms.TryGetValue(value[index1], out var forms3) &&
                    (forms3.GetFourth() != '\0' || forms3.GetFifth() != '\0' || value[index1] == '\u0640'))
                {
                    next = value[index1];
                }
                else
                {
                    next = '\0';
                }

                // A neutral char outside charForms still makes the current letter take a joining
                // form. next becomes the digit '0', which only serves as non-'\0' and never
                // matches an alef, so it cannot trigger the ligature.
                if (index1 < length && !ArabicShaper.charForms.ContainsKey(value[index1]) && FontUtils.IsNeutralChar(value, index1))
                {
                    next = '0';
                }

                // Lam followed by one of the four alefs becomes a single glyph. The flagged chars
                // between them are kept after it, and num moves to the alef so it is not shaped again.
                if (current == '\u0644' && next != '\0' && (next == '\u0622' || next == '\u0623' || next == '\u0625' || next == '\u0627') &&
                    ArabicShaper.ligatures.TryGetValue(current << 16 | next, out var forms4))
                {
                    // The ligature takes GetFifth when the previous char joins and GetSecond
                    // otherwise; what follows the alef is not considered. Example: "لا" alone
                    // gives index1 = 1, key 105121319 and GetSecond, with nothing between the
                    // letters; num becomes 1 and the loop ends.
                    shaped = previous != '\0' ? forms4.GetFifth() : forms4.GetSecond();
                    stringBuilder.Append(shaped).Append(value, num + 1, index1 - num - 1);
                    num = index1;
                    continue;
                }
                else if (previous != '\0' && next != '\0' && forms1.GetFourth() != '\0')
                {
                    shaped = forms1.GetFourth();
                }
                else if (previous != '\0' && forms1.GetFifth() != '\0')
                {
                    shaped = forms1.GetFifth();
                }
                else if (next != '\0' && forms1.GetThird() != '\0')
                {
                    shaped = forms1.GetThird();
                }
                else
                {
                    shaped = forms1.GetSecond();
                }

                stringBuilder.Append(shaped);
            }
        }

        return stringBuilder.ToString();
    }
}
