/*
 * Builds localized format strings. FormatText prefixes a culture-specific name looked up from the
 * culture's tag, then splits the format string into runs with the nested Tokenizer. It converts
 * quote marks in marked runs, keeps runs that do not start with a letter, and swaps letter runs
 * for entries in a replacement table. Both lookup tables are built once, when the type is first
 * used, from labels in the string table. The three remaining public methods delegate straight to
 * LocaleDateFormat for date, time and combined patterns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet;

internal sealed class LocalizedText2
{
	#region Fields

	/// <summary>
	/// Shared logger, used only when a culture has no entry under either its full tag or its
	/// two-letter prefix.
	/// </summary>
	private static LoggerBase logger = ProviderRegistry.Resolve(typeof(LocalizedText2));

	/// <summary>
	/// Maps whole letter runs produced by the Tokenizer to their replacements. A run is looked up
	/// as a unit, so a run of four letters and a run of two of the same letter are separate keys.
	/// </summary>
	private static Dictionary<string, string> tokenReplacements = CreateTokenReplacements();

	/// <summary>
	/// Keyed by lower-case culture tags or two-letter prefixes, as GetCultureDisplayName looks them
	/// up.
	/// </summary>
	private static Dictionary<string, string> cultureNames = CreateCultureNames();
	#endregion

	#region Methods

	/// <summary>
	/// The indexer form of the initializer assigns rather than adds, so a repeated key would keep
	/// its last value instead of throwing. Two entries map to an empty string, which makes
	/// FormatText drop those runs from the output entirely, and two other keys share one
	/// replacement.
	/// </summary>
	private static Dictionary<string, string> CreateTokenReplacements()
	{
		return new Dictionary<string, string>
		{
			[StringTable.GetLabel(-535814286)] = StringTable.GetLabel(-535814291),
			[StringTable.GetLabel(-535814504)] = StringTable.GetLabel(-535814510),
			[StringTable.GetLabel(-535814516)] = StringTable.GetLabel(-535814510),
			[StringTable.GetLabel(-535600470)] = StringTable.GetLabel(-535599670),
			[StringTable.GetLabel(-535600558)] = string.Empty,
			[StringTable.GetLabel(-535599750)] = string.Empty,
			[StringTable.GetLabel(-535599710)] = StringTable.GetLabel(-535814523),
			[StringTable.GetLabel(-535600510)] = StringTable.GetLabel(-535814479),
			[StringTable.GetLabel(-535600446)] = StringTable.GetLabel(-535603895),
			[StringTable.GetLabel(-535814483)] = StringTable.GetLabel(-535814490),
			[StringTable.GetLabel(-535599846)] = StringTable.GetLabel(-535599638),
			[StringTable.GetLabel(-535814433)] = StringTable.GetLabel(-535814456),
			[StringTable.GetLabel(-535600630)] = StringTable.GetLabel(-535580147),
			[StringTable.GetLabel(-535627821)] = StringTable.GetLabel(-535564980),
			[StringTable.GetLabel(-535814463)] = StringTable.GetLabel(-535564974)
		};
	}

	/// <summary>
	/// Built the same way as the replacement table. Many keys share a value; for example, several
	/// of the later entries reuse values that earlier keys already map to, so several tags resolve
	/// to the same name.
	/// </summary>
	private static Dictionary<string, string> CreateCultureNames()
	{
		return new Dictionary<string, string>
		{
			[StringTable.GetLabel(-535814405)] = StringTable.GetLabel(-535814412),
			[StringTable.GetLabel(-535814429)] = StringTable.GetLabel(-535814628),
			[StringTable.GetLabel(-535814646)] = StringTable.GetLabel(-535814650),
			[StringTable.GetLabel(-535814603)] = StringTable.GetLabel(-535814623),
			[StringTable.GetLabel(-535814576)] = StringTable.GetLabel(-535814580),
			[StringTable.GetLabel(-535814533)] = StringTable.GetLabel(-535814537),
			[StringTable.GetLabel(-535814555)] = StringTable.GetLabel(-535813743),
			[StringTable.GetLabel(-535813760)] = StringTable.GetLabel(-535813700),
			[StringTable.GetLabel(-535813717)] = StringTable.GetLabel(-535813721),
			[StringTable.GetLabel(-535813674)] = StringTable.GetLabel(-535813694),
			[StringTable.GetLabel(-535813647)] = StringTable.GetLabel(-535813651),
			[StringTable.GetLabel(-535813860)] = StringTable.GetLabel(-535813880),
			[StringTable.GetLabel(-535813881)] = StringTable.GetLabel(-535813837),
			[StringTable.GetLabel(-535813854)] = StringTable.GetLabel(-535813794),
			[StringTable.GetLabel(-535813811)] = StringTable.GetLabel(-535813767),
			[StringTable.GetLabel(-535813784)] = StringTable.GetLabel(-535813788),
			[StringTable.GetLabel(-535813997)] = StringTable.GetLabel(-535814001),
			[StringTable.GetLabel(-535813954)] = StringTable.GetLabel(-535813974),
			[StringTable.GetLabel(-535813927)] = StringTable.GetLabel(-535813934),
			[StringTable.GetLabel(-535813952)] = StringTable.GetLabel(-535813892),
			[StringTable.GetLabel(-535813910)] = StringTable.GetLabel(-535813917),
			[StringTable.GetLabel(-535814126)] = StringTable.GetLabel(-535814133),
			[StringTable.GetLabel(-535814086)] = StringTable.GetLabel(-535814093),
			[StringTable.GetLabel(-535814110)] = StringTable.GetLabel(-535814053),
			[StringTable.GetLabel(-535814070)] = StringTable.GetLabel(-535814077),
			[StringTable.GetLabel(-535814030)] = StringTable.GetLabel(-535814037),
			[StringTable.GetLabel(-535813222)] = StringTable.GetLabel(-535813229),
			[StringTable.GetLabel(-535813246)] = StringTable.GetLabel(-535813189),
			[StringTable.GetLabel(-535813206)] = StringTable.GetLabel(-535813213),
			[StringTable.GetLabel(-535813166)] = StringTable.GetLabel(-535813170),
			[StringTable.GetLabel(-535813124)] = StringTable.GetLabel(-535813144),
			[StringTable.GetLabel(-535813145)] = StringTable.GetLabel(-535813357),
			[StringTable.GetLabel(-535813374)] = StringTable.GetLabel(-535813314),
			[StringTable.GetLabel(-535813331)] = StringTable.GetLabel(-535813287),
			[StringTable.GetLabel(-535813304)] = StringTable.GetLabel(-535813311),
			[StringTable.GetLabel(-535813264)] = StringTable.GetLabel(-535813271),
			[StringTable.GetLabel(-535813480)] = StringTable.GetLabel(-535813484),
			[StringTable.GetLabel(-535813502)] = StringTable.GetLabel(-535813442),
			[StringTable.GetLabel(-535813459)] = StringTable.GetLabel(-535813415),
			[StringTable.GetLabel(-535813432)] = StringTable.GetLabel(-535813436),
			[StringTable.GetLabel(-535813389)] = StringTable.GetLabel(-535813393),
			[StringTable.GetLabel(-535813602)] = StringTable.GetLabel(-535813622),
			[StringTable.GetLabel(-535813575)] = StringTable.GetLabel(-535813579),
			[StringTable.GetLabel(-535813596)] = StringTable.GetLabel(-535813552),
			[StringTable.GetLabel(-535813553)] = StringTable.GetLabel(-535813509),
			[StringTable.GetLabel(-535813526)] = StringTable.GetLabel(-535813530),
			[StringTable.GetLabel(-535812715)] = StringTable.GetLabel(-535812735),
			[StringTable.GetLabel(-535812688)] = StringTable.GetLabel(-535812692),
			[StringTable.GetLabel(-535812645)] = StringTable.GetLabel(-535812649),
			[StringTable.GetLabel(-535812666)] = StringTable.GetLabel(-535812622),
			[StringTable.GetLabel(-535812639)] = StringTable.GetLabel(-535812835),
			[StringTable.GetLabel(-535812852)] = StringTable.GetLabel(-535812808),
			[StringTable.GetLabel(-535812809)] = StringTable.GetLabel(-535812829),
			[StringTable.GetLabel(-535812782)] = StringTable.GetLabel(-535812786),
			[StringTable.GetLabel(-535812739)] = StringTable.GetLabel(-535812759),
			[StringTable.GetLabel(-535812968)] = StringTable.GetLabel(-535812972),
			[StringTable.GetLabel(-535812989)] = StringTable.GetLabel(-535812929),
			[StringTable.GetLabel(-535812947)] = StringTable.GetLabel(-535812903),
			[StringTable.GetLabel(-535812920)] = StringTable.GetLabel(-535812924),
			[StringTable.GetLabel(-535812877)] = StringTable.GetLabel(-535812881),
			[StringTable.GetLabel(-535813091)] = StringTable.GetLabel(-535813111),
			[StringTable.GetLabel(-535813064)] = StringTable.GetLabel(-535813068),
			[StringTable.GetLabel(-535813085)] = StringTable.GetLabel(-535813025),
			[StringTable.GetLabel(-535813042)] = StringTable.GetLabel(-535812998),
			[StringTable.GetLabel(-535813015)] = StringTable.GetLabel(-535813019),
			[StringTable.GetLabel(-535812204)] = StringTable.GetLabel(-535812224),
			[StringTable.GetLabel(-535812161)] = StringTable.GetLabel(-535812181),
			[StringTable.GetLabel(-535812134)] = StringTable.GetLabel(-535812138),
			[StringTable.GetLabel(-535812155)] = StringTable.GetLabel(-535812098),
			[StringTable.GetLabel(-535812115)] = StringTable.GetLabel(-535812122),
			[StringTable.GetLabel(-535812332)] = StringTable.GetLabel(-535812339),
			[StringTable.GetLabel(-535600018)] = StringTable.GetLabel(-535812292),
			[StringTable.GetLabel(-535812310)] = StringTable.GetLabel(-535812317),
			[StringTable.GetLabel(-535812270)] = StringTable.GetLabel(-535812274),
			[StringTable.GetLabel(-535812228)] = StringTable.GetLabel(-535812248),
			[StringTable.GetLabel(-535812250)] = StringTable.GetLabel(-535812462),
			[StringTable.GetLabel(-535812479)] = StringTable.GetLabel(-535812419),
			[StringTable.GetLabel(-535812437)] = StringTable.GetLabel(-535812441),
			[StringTable.GetLabel(-535812394)] = StringTable.GetLabel(-535812401),
			[StringTable.GetLabel(-535812355)] = StringTable.GetLabel(-535812375),
			[StringTable.GetLabel(-535812377)] = StringTable.GetLabel(-535812592),
			[StringTable.GetLabel(-535812593)] = StringTable.GetLabel(-535812552),
			[StringTable.GetLabel(-535812553)] = StringTable.GetLabel(-535812576),
			[StringTable.GetLabel(-535812514)] = StringTable.GetLabel(-535812521),
			[StringTable.GetLabel(-535812538)] = StringTable.GetLabel(-535812481),
			[StringTable.GetLabel(-535812499)] = StringTable.GetLabel(-535812506),
			[StringTable.GetLabel(-535811692)] = StringTable.GetLabel(-535811699),
			[StringTable.GetLabel(-535811653)] = StringTable.GetLabel(-535811660),
			[StringTable.GetLabel(-535811677)] = StringTable.GetLabel(-535811620),
			[StringTable.GetLabel(-535811638)] = StringTable.GetLabel(-535811642),
			[StringTable.GetLabel(-535811595)] = StringTable.GetLabel(-535811615),
			[StringTable.GetLabel(-535811824)] = StringTable.GetLabel(-535811831),
			[StringTable.GetLabel(-535814433)] = StringTable.GetLabel(-535811784),
			[StringTable.GetLabel(-535811786)] = StringTable.GetLabel(-535811793),
			[StringTable.GetLabel(-535811746)] = StringTable.GetLabel(-535811753),
			[StringTable.GetLabel(-535811771)] = StringTable.GetLabel(-535811714),
			[StringTable.GetLabel(-535811731)] = StringTable.GetLabel(-535811738),
			[StringTable.GetLabel(-535811947)] = StringTable.GetLabel(-535811954),
			[StringTable.GetLabel(-535811907)] = StringTable.GetLabel(-535811914),
			[StringTable.GetLabel(-535811931)] = StringTable.GetLabel(-535811874),
			[StringTable.GetLabel(-535811891)] = StringTable.GetLabel(-535811898),
			[StringTable.GetLabel(-535811851)] = StringTable.GetLabel(-535811858),
			[StringTable.GetLabel(-535812067)] = StringTable.GetLabel(-535812074),
			[StringTable.GetLabel(-535812092)] = StringTable.GetLabel(-535812035),
			[StringTable.GetLabel(-535812053)] = StringTable.GetLabel(-535812060),
			[StringTable.GetLabel(-535812013)] = StringTable.GetLabel(-535812020),
			[StringTable.GetLabel(-535811974)] = StringTable.GetLabel(-535811978),
			[StringTable.GetLabel(-535811996)] = StringTable.GetLabel(-535811184),
			[StringTable.GetLabel(-535811186)] = StringTable.GetLabel(-535811193),
			[StringTable.GetLabel(-535811147)] = StringTable.GetLabel(-535811154),
			[StringTable.GetLabel(-535811107)] = StringTable.GetLabel(-535811114),
			[StringTable.GetLabel(-535811131)] = StringTable.GetLabel(-535811087),
			[StringTable.GetLabel(-535811104)] = StringTable.GetLabel(-535811300),
			[StringTable.GetLabel(-535811317)] = StringTable.GetLabel(-535811321),
			[StringTable.GetLabel(-535811274)] = StringTable.GetLabel(-535811281),
			[StringTable.GetLabel(-535811234)] = StringTable.GetLabel(-535811241),
			[StringTable.GetLabel(-535811258)] = StringTable.GetLabel(-535811201),
			[StringTable.GetLabel(-535811218)] = StringTable.GetLabel(-535811430),
			[StringTable.GetLabel(-535811447)] = StringTable.GetLabel(-535811451),
			[StringTable.GetLabel(-535811404)] = StringTable.GetLabel(-535811411),
			[StringTable.GetLabel(-535811364)] = StringTable.GetLabel(-535811371),
			[StringTable.GetLabel(-535811388)] = StringTable.GetLabel(-535811344),
			[StringTable.GetLabel(-535811345)] = StringTable.GetLabel(-535811560),
			[StringTable.GetLabel(-535811561)] = StringTable.GetLabel(-535811581),
			[StringTable.GetLabel(-535811534)] = StringTable.GetLabel(-535811541),
			[StringTable.GetLabel(-535811495)] = StringTable.GetLabel(-535811502),
			[StringTable.GetLabel(-535811520)] = StringTable.GetLabel(-535811463),
			[StringTable.GetLabel(-535811480)] = StringTable.GetLabel(-535811487),
			[StringTable.GetLabel(-535810657)] = StringTable.GetLabel(-535810680),
			[StringTable.GetLabel(-535810682)] = StringTable.GetLabel(-535810625),
			[StringTable.GetLabel(-535810642)] = StringTable.GetLabel(-535810649),
			[StringTable.GetLabel(-535810602)] = StringTable.GetLabel(-535810609),
			[StringTable.GetLabel(-535810563)] = StringTable.GetLabel(-535810583),
			[StringTable.GetLabel(-535810585)] = StringTable.GetLabel(-535810797),
			[StringTable.GetLabel(-535810815)] = StringTable.GetLabel(-535810755),
			[StringTable.GetLabel(-535810773)] = StringTable.GetLabel(-535810780),
			[StringTable.GetLabel(-535810733)] = StringTable.GetLabel(-535810740),
			[StringTable.GetLabel(-535810693)] = StringTable.GetLabel(-535810700),
			[StringTable.GetLabel(-535810718)] = StringTable.GetLabel(-535810917),
			[StringTable.GetLabel(-535819712)] = StringTable.GetLabel(-535810934),
			[StringTable.GetLabel(-535810888)] = StringTable.GetLabel(-535810895),
			[StringTable.GetLabel(-535810912)] = StringTable.GetLabel(-535810855),
			[StringTable.GetLabel(-535819655)] = StringTable.GetLabel(-535810872),
			[StringTable.GetLabel(-535810874)] = StringTable.GetLabel(-535810817),
			[StringTable.GetLabel(-535705317)] = StringTable.GetLabel(-535810834),
			[StringTable.GetLabel(-535811043)] = StringTable.GetLabel(-535811050),
			[StringTable.GetLabel(-535811067)] = StringTable.GetLabel(-535811010),
			[StringTable.GetLabel(-535811027)] = StringTable.GetLabel(-535810983),
			[StringTable.GetLabel(-535811000)] = StringTable.GetLabel(-535811004),
			[StringTable.GetLabel(-535810957)] = StringTable.GetLabel(-535810964),
			[StringTable.GetLabel(-535810150)] = StringTable.GetLabel(-535810157),
			[StringTable.GetLabel(-535810174)] = StringTable.GetLabel(-535810117),
			[StringTable.GetLabel(-535810135)] = StringTable.GetLabel(-535810139),
			[StringTable.GetLabel(-535810092)] = StringTable.GetLabel(-535810112),
			[StringTable.GetLabel(-535810050)] = StringTable.GetLabel(-535810070),
			[StringTable.GetLabel(-535810279)] = StringTable.GetLabel(-535810283),
			[StringTable.GetLabel(-535810300)] = StringTable.GetLabel(-535810256),
			[StringTable.GetLabel(-535810257)] = StringTable.GetLabel(-535810216),
			[StringTable.GetLabel(-535810217)] = StringTable.GetLabel(-535813767),
			[StringTable.GetLabel(-535810240)] = StringTable.GetLabel(-535813357),
			[StringTable.GetLabel(-535810183)] = StringTable.GetLabel(-535812692),
			[StringTable.GetLabel(-535810190)] = StringTable.GetLabel(-535812929),
			[StringTable.GetLabel(-535810197)] = StringTable.GetLabel(-535812419),
			[StringTable.GetLabel(-535810204)] = StringTable.GetLabel(-535811615),
			[StringTable.GetLabel(-535810403)] = StringTable.GetLabel(-535811184),
			[StringTable.GetLabel(-535810410)] = StringTable.GetLabel(-535811300),
			[StringTable.GetLabel(-535810417)] = StringTable.GetLabel(-535811321),
			[StringTable.GetLabel(-535810376)] = StringTable.GetLabel(-535810383),
			[StringTable.GetLabel(-535810400)] = StringTable.GetLabel(-535811451),
			[StringTable.GetLabel(-535810343)] = StringTable.GetLabel(-535810583),
			[StringTable.GetLabel(-535810350)] = StringTable.GetLabel(-535810755),
			[StringTable.GetLabel(-535810357)] = StringTable.GetLabel(-535811004),
			[StringTable.GetLabel(-535810364)] = StringTable.GetLabel(-535810139),
			[StringTable.GetLabel(-535810307)] = StringTable.GetLabel(-535812401),
			[StringTable.GetLabel(-535810314)] = StringTable.GetLabel(-535812375),
			[StringTable.GetLabel(-535810334)] = StringTable.GetLabel(-535811660),
			[StringTable.GetLabel(-535810533)] = StringTable.GetLabel(-535812576)
		};
	}

	/// <summary>
	/// Returns the mapped name for the full lower-case tag, else for its two-letter prefix. If
	/// neither is found, it logs the culture and its neutral culture and returns an empty string.
	/// A tag shorter than two characters that has no full-tag entry returns an empty string.
	/// </summary>
	public static string GetCultureDisplayName(CultureInfo culture)
	{
		// The tag is lower-cased before both lookups, so a culture such as en-US is searched as
		// en-us and then, failing that, as en.
		var languageTag = culture.ToString().ToLower();
		var result = cultureNames.TryGetValue(languageTag, out var name) ? name : null;
		if (result == null)
		{
			if (languageTag.Length < 2)
			{
				return string.Empty;
			}

			result = cultureNames.TryGetValue(languageTag.Substring(0, 2), out name) ? name : null;
			if (result == null)
			{
				// The neutral culture is resolved here only to put its display name into the log
				// message.
				var neutralCulture = CultureCatalog.GetCultureInfo(languageTag.Substring(0, 2));
				logger.Write(7, StringTable.GetLabel(-535810540) + culture + StringTable.GetLabel(-535621360) + culture.DisplayName + StringTable.GetLabel(-535810507) + languageTag.Substring(0, 2) + StringTable.GetLabel(-535621360) + neutralCulture.DisplayName + StringTable.GetLabel(-535621368));
				return string.Empty;
			}
		}

		return result;
	}

	public static string FormatText(CultureInfo culture, string formulaString)
	{
		var result = new StringBuilder();
		// An unknown culture adds nothing here, since GetCultureDisplayName then returns an empty
		// string.
		result.Append(GetCultureDisplayName(culture));
		
		var lexer = new LocalizedText2.Tokenizer(formulaString);
		string lexeme;
		// Every run returned holds at least one character, so reading its first character below
		// cannot go out of range.
		while ((lexeme = lexer.NextToken()) != null)
		{
			// Runs that start with this label have every single quote replaced by a double quote
			// and are otherwise kept as they are.
			if (lexeme.StartsWith(StringTable.GetLabel(-535606213)))
			{
				result.Append(lexeme.Replace('\'', '"'));
			}
			else if (!char.IsLetter(lexeme[0]))
			{
				// Runs not starting with a letter, such as separators, digits or spaces, are
				// copied unchanged.
				result.Append(lexeme);
			}
			else
			{
				// Letter runs with no table entry are copied as they are, while a table entry,
				// even an empty one, replaces the whole run. For example, dd/MM splits into dd, /
				// and MM, and dd and MM are each looked up separately.
				var exception = tokenReplacements.TryGetValue(lexeme, out var replacement) ? replacement : null;
				result.Append(exception == null ? lexeme : exception);
			}
		}

		// The output is the culture name, the processed runs and then a closing label, trimmed of
		// whitespace at both ends.
		result.Append(StringTable.GetLabel(-535817242));
		return result.ToString().Trim();
	}

	/// <summary>
	/// Delegates to the locale date pattern for the given index and culture.
	/// </summary>
	public static string FormatCardinal(int commandIndex, CultureInfo culture)
	{
		return LocaleDateFormat.GetDatePattern(commandIndex, culture);
	}

	/// <summary>
	/// Delegates to the locale time pattern for the given index and culture.
	/// </summary>
	public static string FormatOrdinal(int functionIndex, CultureInfo culture)
	{
		return LocaleDateFormat.GetTimePattern(functionIndex, culture);
	}

	/// <summary>
	/// Passes the one index as both arguments of the combined date and time pattern, so the date
	/// and time parts use the same index.
	/// </summary>
	public static string FormatPlural(int functionIndex, CultureInfo culture)
	{
		return LocaleDateFormat.GetDateTimePattern(functionIndex, functionIndex, culture);
	}
	#endregion

	/// <summary>
	/// Splits a format string into runs. A run is either a quoted section from one single quote to
	/// the next, quotes included, or a longest run of one repeated character. Joining the runs in
	/// order gives back the input exactly.
	/// </summary>
	internal sealed class Tokenizer
	{
		private string text;
		/// <summary>
		/// Index of the next unread character. It only moves forward, so an instance reads its text
		/// once.
		/// </summary>
		private int position;

		public Tokenizer(string formulaString)
		{
			this.text = formulaString;
		}

		/// <summary>
		/// Returns null once the text is used up, which is how callers end their loops. For
		/// example, d MMM yyyy gives d, a space, MMM, a space and yyyy.
		/// </summary>
		public string NextToken()
		{
			if (this.position >= this.text.Length)
			{
				return null;
			}

			var startIndex = this.position;
			var c = this.text[this.position++];
			if (c == '\'')
			{
				while (this.position < this.text.Length && (c = this.text[this.position]) != '\'')
				{
					this.position++;
				}

				// An unclosed quote runs to the end of the text, while a closed one includes its
				// closing quote. So 'ab'c gives 'ab' and then c, and two quotes in a row give the
				// two-character run ''.
				if (this.position < this.text.Length)
				{
					this.position++;
				}
			}
			else
			{
				var firstC = c;
				// Consecutive identical characters join into one run, so MM/dd splits into MM, /
				// and dd, while differing letters such as ab become two runs.
				while (this.position < this.text.Length && (c = this.text[this.position]) == firstC)
				{
					this.position++;
				}
			}

			return this.text.Substring(startIndex, this.position - startIndex);
		}

		/// <summary>
		/// Collects every run of the string, in order, into an array; an empty string gives an
		/// empty array.
		/// </summary>
		public static string[] Tokenize(string formulaString)
		{
			var lexemes = new List<string>();
			var lexer = new Tokenizer(formulaString);
			string lexeme;
			while ((lexeme = lexer.NextToken()) != null)
			{
				lexemes.Add(lexeme);
			}

			return lexemes.ToArray();
		}

		/// <summary>
		/// Uses a fresh Tokenizer over the same text, so it lists all runs however far this
		/// instance has read and leaves its position untouched. Each run is bracketed, and runs are
		/// separated by a label.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			var lexer = new Tokenizer(this.text);
			string lexeme;
			while ((lexeme = lexer.NextToken()) != null)
			{
				if (sb.Length > 0)
				{
					sb.Append(StringTable.GetLabel(-535621664));
				}

				sb.Append('[').Append(lexeme).Append(']');
			}

			return sb.ToString();
		}
	}
}
