/*
 * Converts Arabic-script text to presentation forms by choosing, for each letter, the glyph that
 * matches whether it joins the letter before it, the letter after it, both or neither. A static
 * table maps each base letter, and each of its shaped forms, to one five-entry form set. A second
 * table holds the lam-alef ligatures, keyed by the two code points. Shape scans the text once and
 * skips transparent characters when it looks for neighbours. ShapeWithTrim shapes a fragment
 * between optional context characters and strips them again afterwards.
 */
using System.Collections.Generic;
using System.Text;

internal static class ArabicShaper {
	/// <summary>
	/// Maps a base letter, or any of its shaped forms, to the same quintet, so text that is already
	/// shaped can be shaped again.
	/// </summary>
	private static readonly Dictionary<char, CharQuintet> _forms;
	/// <summary>
	/// Each key is the lam code shifted left 16 bits and ORed with the alef code, the same key
	/// Shape builds: 0x0644 &lt;&lt; 16 | 0x0622 = 105121314.
	/// </summary>
	private static readonly Dictionary<int, LigatureForm> _ligatures;
	/// <summary>
	/// Holds the characters the ligature entries report, including the glyphs Shape emits for a
	/// lam-alef pair; ShapeWithTrim checks it to decide what to keep.
	/// </summary>
	private static readonly HashSet<char> _ligatureChars;

	static ArabicShaper() {
		// Each row is a base letter followed by its isolated, initial, medial and final forms.
		// '\0' marks a form the letter lacks, as for 'د', which never joins to a following letter.
		_forms = new Dictionary<char, CharQuintet>() {
			{ 'ء', new CharQuintet('ء', 'ﺀ', '\0', '\0', '\0') },
			{ 'آ', new CharQuintet('آ', 'ﺁ', '\0', '\0', 'ﺂ') },
			{ 'أ', new CharQuintet('أ', 'ﺃ', '\0', '\0', 'ﺄ') },
			{ 'ؤ', new CharQuintet('ؤ', 'ﺅ', '\0', '\0', 'ﺆ') },
			{ 'إ', new CharQuintet('إ', 'ﺇ', '\0', '\0', 'ﺈ') },
			{ 'ئ', new CharQuintet('ئ', 'ﺉ', 'ﺋ', 'ﺌ', 'ﺊ') },
			{ 'ا', new CharQuintet('ا', 'ﺍ', '\0', '\0', 'ﺎ') },
			{ 'ب', new CharQuintet('ب', 'ﺏ', 'ﺑ', 'ﺒ', 'ﺐ') },
			{ 'ة', new CharQuintet('ة', 'ﺓ', '\0', '\0', 'ﺔ') },
			{ 'ت', new CharQuintet('ت', 'ﺕ', 'ﺗ', 'ﺘ', 'ﺖ') },
			{ 'ث', new CharQuintet('ث', 'ﺙ', 'ﺛ', 'ﺜ', 'ﺚ') },
			{ 'ج', new CharQuintet('ج', 'ﺝ', 'ﺟ', 'ﺠ', 'ﺞ') },
			{ 'ح', new CharQuintet('ح', 'ﺡ', 'ﺣ', 'ﺤ', 'ﺢ') },
			{ 'خ', new CharQuintet('خ', 'ﺥ', 'ﺧ', 'ﺨ', 'ﺦ') },
			{ 'د', new CharQuintet('د', 'ﺩ', '\0', '\0', 'ﺪ') },
			{ 'ذ', new CharQuintet('ذ', 'ﺫ', '\0', '\0', 'ﺬ') },
			{ 'ر', new CharQuintet('ر', 'ﺭ', '\0', '\0', 'ﺮ') },
			{ 'ز', new CharQuintet('ز', 'ﺯ', '\0', '\0', 'ﺰ') },
			{ 'س', new CharQuintet('س', 'ﺱ', 'ﺳ', 'ﺴ', 'ﺲ') },
			{ 'ش', new CharQuintet('ش', 'ﺵ', 'ﺷ', 'ﺸ', 'ﺶ') },
			{ 'ص', new CharQuintet('ص', 'ﺹ', 'ﺻ', 'ﺼ', 'ﺺ') },
			{ 'ض', new CharQuintet('ض', 'ﺽ', 'ﺿ', 'ﻀ', 'ﺾ') },
			{ 'ط', new CharQuintet('ط', 'ﻁ', 'ﻃ', 'ﻄ', 'ﻂ') },
			{ 'ظ', new CharQuintet('ظ', 'ﻅ', 'ﻇ', 'ﻈ', 'ﻆ') },
			{ 'ع', new CharQuintet('ع', 'ﻉ', 'ﻋ', 'ﻌ', 'ﻊ') },
			{ 'غ', new CharQuintet('غ', 'ﻍ', 'ﻏ', 'ﻐ', 'ﻎ') },
			{ 'ـ', new CharQuintet('ـ', 'ـ', '\0', '\0', '\0') },
			{ 'ف', new CharQuintet('ف', 'ﻑ', 'ﻓ', 'ﻔ', 'ﻒ') },
			{ 'ق', new CharQuintet('ق', 'ﻕ', 'ﻗ', 'ﻘ', 'ﻖ') },
			{ 'ك', new CharQuintet('ك', 'ﻙ', 'ﻛ', 'ﻜ', 'ﻚ') },
			{ 'ل', new CharQuintet('ل', 'ﻝ', 'ﻟ', 'ﻠ', 'ﻞ') },
			{ 'م', new CharQuintet('م', 'ﻡ', 'ﻣ', 'ﻤ', 'ﻢ') },
			{ 'ن', new CharQuintet('ن', 'ﻥ', 'ﻧ', 'ﻨ', 'ﻦ') },
			{ 'ه', new CharQuintet('ه', 'ﻩ', 'ﻫ', 'ﻬ', 'ﻪ') },
			{ 'و', new CharQuintet('و', 'ﻭ', '\0', '\0', 'ﻮ') },
			{ 'ى', new CharQuintet('ى', 'ﻯ', '\0', '\0', 'ﻰ') },
			{ 'ي', new CharQuintet('ي', 'ﻱ', 'ﻳ', 'ﻴ', 'ﻲ') },
			{ 'ٹ', new CharQuintet('ٹ', 'ﭦ', 'ﭨ', 'ﭩ', 'ﭧ') },
			{ 'ٺ', new CharQuintet('ٺ', 'ﭞ', 'ﭠ', 'ﭡ', 'ﭟ') },
			{ 'ٻ', new CharQuintet('ٻ', 'ﭒ', 'ﭔ', 'ﭕ', 'ﭓ') },
			{ 'پ', new CharQuintet('پ', 'ﭖ', 'ﭘ', 'ﭙ', 'ﭗ') },
			{ 'ٿ', new CharQuintet('ٿ', 'ﭢ', 'ﭤ', 'ﭥ', 'ﭣ') },
			{ 'ڀ', new CharQuintet('ڀ', 'ﭚ', 'ﭜ', 'ﭝ', 'ﭛ') },
			{ 'ڃ', new CharQuintet('ڃ', 'ﭶ', 'ﭸ', 'ﭹ', 'ﭷ') },
			{ 'ڄ', new CharQuintet('ڄ', 'ﭲ', 'ﭴ', 'ﭵ', 'ﭳ') },
			{ 'چ', new CharQuintet('چ', 'ﭺ', 'ﭼ', 'ﭽ', 'ﭻ') },
			{ 'ڇ', new CharQuintet('ڇ', 'ﭾ', 'ﮀ', 'ﮁ', 'ﭿ') },
			{ 'ڈ', new CharQuintet('ڈ', 'ﮈ', '\0', '\0', 'ﮉ') },
			{ 'ڌ', new CharQuintet('ڌ', 'ﮄ', '\0', '\0', 'ﮅ') },
			{ 'ڍ', new CharQuintet('ڍ', 'ﮂ', '\0', '\0', 'ﮃ') },
			{ 'ڎ', new CharQuintet('ڎ', 'ﮆ', '\0', '\0', 'ﮇ') },
			{ 'ڑ', new CharQuintet('ڑ', 'ﮌ', '\0', '\0', 'ﮍ') },
			{ 'ژ', new CharQuintet('ژ', 'ﮊ', '\0', '\0', 'ﮋ') },
			{ 'ڤ', new CharQuintet('ڤ', 'ﭪ', 'ﭬ', 'ﭭ', 'ﭫ') },
			{ 'ڥ', new CharQuintet('ڥ', 'ﭪ', 'ﭬ', 'ﭭ', 'ﭫ') },
			{ 'ڦ', new CharQuintet('ڦ', 'ﭮ', 'ﭰ', 'ﭱ', 'ﭯ') },
			{ 'ڨ', new CharQuintet('ڨ', 'ﻕ', 'ﻗ', 'ﻘ', 'ﻖ') },
			{ 'ک', new CharQuintet('ک', 'ﮎ', 'ﮐ', 'ﮑ', 'ﮏ') },
			{ 'ڭ', new CharQuintet('ڭ', 'ﯓ', 'ﯕ', 'ﯖ', 'ﯔ') },
			{ 'گ', new CharQuintet('گ', 'ﮒ', 'ﮔ', 'ﮕ', 'ﮓ') },
			{ 'ڱ', new CharQuintet('ڱ', 'ﮚ', 'ﮜ', 'ﮝ', 'ﮛ') },
			{ 'ڳ', new CharQuintet('ڳ', 'ﮖ', 'ﮘ', 'ﮙ', 'ﮗ') },
			{ 'ں', new CharQuintet('ں', 'ﮞ', '\0', '\0', 'ﮟ') },
			{ 'ڻ', new CharQuintet('ڻ', 'ﮠ', 'ﮢ', 'ﮣ', 'ﮡ') },
			{ 'ھ', new CharQuintet('ھ', 'ﮪ', 'ﮬ', 'ﮭ', 'ﮫ') },
			{ 'ۀ', new CharQuintet('ۀ', 'ﮤ', '\0', '\0', 'ﮥ') },
			{ 'ہ', new CharQuintet('ہ', 'ﮦ', 'ﮨ', 'ﮩ', 'ﮧ') },
			{ 'ۅ', new CharQuintet('ۅ', 'ﯠ', '\0', '\0', 'ﯡ') },
			{ 'ۆ', new CharQuintet('ۆ', 'ﯙ', '\0', '\0', 'ﯚ') },
			{ 'ۇ', new CharQuintet('ۇ', 'ﯗ', '\0', '\0', 'ﯘ') },
			{ 'ۈ', new CharQuintet('ۈ', 'ﯛ', '\0', '\0', 'ﯜ') },
			{ 'ۉ', new CharQuintet('ۉ', 'ﯢ', '\0', '\0', 'ﯣ') },
			{ 'ۋ', new CharQuintet('ۋ', 'ﯞ', '\0', '\0', 'ﯟ') },
			{ 'ی', new CharQuintet('ی', 'ﯼ', 'ﯾ', 'ﯿ', 'ﯽ') },
			{ 'ې', new CharQuintet('ې', 'ﯤ', 'ﯦ', 'ﯧ', 'ﯥ') },
			{ 'ے', new CharQuintet('ے', 'ﮮ', '\0', '\0', 'ﮯ') },
			{ 'ۓ', new CharQuintet('ۓ', 'ﮰ', '\0', '\0', 'ﮱ') }
		};

		_ligatures = new Dictionary<int, LigatureForm>() {
			{ 105121314, new LigatureForm('ل', 'آ', 'ﻵ', '\0', '\0', 'ﻶ') },
			{ 105121315, new LigatureForm('ل', 'أ', 'ﻷ', '\0', '\0', 'ﻸ') },
			{ 105121317, new LigatureForm('ل', 'إ', 'ﻹ', '\0', '\0', 'ﻺ') },
			{ 105121319, new LigatureForm('ل', 'ا', 'ﻻ', '\0', '\0', 'ﻼ') }
		};

		_ligatureChars = new HashSet<char>();

		// Iterates over a copy of the values because AddForm inserts into _forms, and changing a
		// Dictionary while enumerating it throws InvalidOperationException.
		foreach (CharQuintet forms in new List<CharQuintet>(_forms.Values)) {
			// Registers every non-zero form as a key. A form already present keeps its first
			// quintet, so forms shared by two letters, such as those of 'ڤ' and 'ڥ', resolve to
			// whichever letter was processed first.
			AddForm(forms.GetThirdChar(), forms);
			AddForm(forms.GetFourthChar(), forms);
			AddForm(forms.GetSecondChar(), forms);
			AddForm(forms.GetFifthChar(), forms);
		}

		foreach (LigatureForm ligature in new List<LigatureForm>(_ligatures.Values)) {
			AddLigatureChar(ligature.GetFirstChar());
			AddLigatureChar(ligature.GetFourthChar());
			AddLigatureChar(ligature.GetSecondChar());
			AddLigatureChar(ligature.GetFifthChar());
		}
	}

	/// <summary>
	/// Skips '\0' placeholders and never overwrites an existing key.
	/// </summary>
	private static void AddForm(char c, CharQuintet forms) {
		if (c != 0 && !_forms.ContainsKey(c))
			_forms[c] = forms;
	}

	/// <summary>
	/// Ignores '\0' placeholders, so absent forms never enter the set.
	/// </summary>
	private static void AddLigatureChar(char c) {
		if (c != 0 && !_ligatureChars.Contains(c))
			_ligatureChars.Add(c);
	}

	/// <summary>
	/// Shapes text as if previous and next surrounded it, so its first and last letters take
	/// joining forms, then removes those context characters. A previous character that is a
	/// ligature glyph is not prepended. The trailing character is kept when the result ends in a
	/// ligature glyph; this happens when next merged with the text's last letter into one lam-alef
	/// glyph.
	/// </summary>
	public static string ShapeWithTrim(string text, char? previous, char? next) {
		bool prependPrevious = previous.HasValue && !IsLigatureChar(previous.Value);
		if (prependPrevious)
			text = previous.ToString() + text;

		if (next.HasValue)
			text = text + next.ToString();

		string shaped = Shape(text);

		if (prependPrevious)
			shaped = shaped.Substring(1);

		if (next.HasValue && !IsLigatureChar(shaped[shaped.Length - 1]))
			shaped = shaped.Substring(0, shaped.Length - 1);

		return shaped;
	}

	private static bool IsLigatureChar(char c) => _ligatureChars.Contains(c);

	/// <summary>
	/// Null text fails the Guard2 check, and empty text is returned as is.
	/// </summary>
	public static string Shape(string text) {
		Guard2.NotNull(text, StringTable.GetString(-1060720839));
		if (text.Length == 0)
			return text;

		int length = text.Length;
		StringBuilder builder = new StringBuilder(text.Length);

		for (int index = 0; index < length; index++) {
			char current = text[index];
			// Characters with no entry, such as digits and spaces, are copied unchanged; as
			// neighbours they break joining.
			if (!_forms.TryGetValue(current, out CharQuintet forms)) {
				builder.Append(current);
				continue;
			}

			int previousIndex = index - 1;
			int nextIndex = index + 1;

			// Walks back past characters that CharacterClass reports as transparent, so they never
			// break a join.
			for (; previousIndex >= 0; previousIndex--) {
				if (!CharacterClass.IsTransparent(text, previousIndex))
					break;
			}

			char previous;
			// The preceding letter counts only if it has an initial form, that is, if it can join
			// forward; otherwise previous is '\0'. In 'دب', for example, the 'ب' has no joining
			// predecessor.
			if (!(previousIndex >= 0
				&& _forms.TryGetValue(previous = text[previousIndex], out CharQuintet previousForms)
				&& previousForms.GetThirdChar() != 0
				&& (previousForms.GetThirdChar() != 0 || forms.GetFourthChar() != 0)))
				previous = '\0';

			while (nextIndex < length && CharacterClass.IsTransparent(text, nextIndex))
				nextIndex++;

			char next;
			// The following letter counts if it has a medial or a final form, so it can join
			// backward, or if it is the tatweel U+0640.
			if (!(nextIndex < length
				&& _forms.TryGetValue(next = text[nextIndex], out CharQuintet nextForms)
				&& (nextForms.GetFourthChar() != 0 || nextForms.GetFifthChar() != 0 || next == '\u0640')))
				next = '\0';

			// A following character outside the table that CharacterClass reports as a joiner
			// still makes next non-zero, so the current letter takes a forward-joining form.
			if (nextIndex < length && !_forms.ContainsKey(text[nextIndex]) && CharacterClass.IsJoiner(text, nextIndex))
				next = '0';

			char shaped;
			// Lam followed by one of four alefs becomes one ligature glyph. The transparent
			// characters between them are kept after it, and index moves to the alef to consume it.
			if (current == '\u0644' && next != 0
				&& (next == '\u0622' || next == '\u0623' || next == '\u0625' || next == '\u0627')
				&& _ligatures.TryGetValue(current << 16 | next, out LigatureForm ligature)) {
				shaped = previous != 0 ? ligature.GetFifthChar() : ligature.GetSecondChar();
				builder.Append(shaped).Append(text, index + 1, nextIndex - index - 1);
				index = nextIndex;
				continue;
			}
			else if (previous != 0 && next != 0 && forms.GetFourthChar() != 0) {
				shaped = forms.GetFourthChar();
			}
			else if (previous != 0 && forms.GetFifthChar() != 0) {
				shaped = forms.GetFifthChar();
			}
			else if (next != 0 && forms.GetThirdChar() != 0) {
				shaped = forms.GetThirdChar();
			}
			else {
				// Used when there is no joining neighbour, or when the letter lacks the form its
				// neighbours call for.
				shaped = forms.GetSecondChar();
			}

			builder.Append(shaped);
		}

		return builder.ToString();
	}
}
