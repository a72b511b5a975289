/*
 * Gives named constants for OpenType layout feature tags. Each value is the four-character tag in
 * the comment beside it, packed as four ASCII bytes with the first character in the highest byte.
 * A tag read from a font as a big-endian 32-bit number can therefore be cast straight to this
 * enum. Each member also carries a System.ComponentModel.Description attribute whose readable
 * feature name can be fetched through reflection. Member names mix the raw tag, as with aalt, and
 * a spelled-out form, as with AboveBaseForms; the numeric value does not depend on which form the
 * name takes.
 */
using System;

#pragma warning disable IDE0130

/// <summary>
/// With uint as the underlying type, every tag fits in 32 bits as an unsigned number. Any four-byte
/// tag, listed or not, can be stored in a variable of this type, but only the listed values have
/// names, and Enum.IsDefined returns false for the rest.
/// </summary>
internal enum OpenTypeFeature : uint
{
	/// <summary>
	/// Worked packing: 'a' is 0x61, 'l' is 0x6c and 't' is 0x74, so 'aalt' becomes the bytes 61 61
	/// 6c 74, that is 0x61616c74.
	/// </summary>
	[System.ComponentModel.Description("Access All Alternates")] aalt = 0x61616c74,    // 'aalt'
	[System.ComponentModel.Description("Above-base Forms")] AboveBaseForms = 0x61627666,     // 'abvf'
	[System.ComponentModel.Description("Above-base Mark Positioning")] AboveBaseMarkPositioning = 0x6162766d,     // 'abvm'
	[System.ComponentModel.Description("Above-base Substitutions")] AboveBaseSubstitutions = 0x61627673,     // 'abvs'
	[System.ComponentModel.Description("Alternative Fractions")] afrc = 0x61667263,     // 'afrc'
	[System.ComponentModel.Description("Akhands")] Akhands = 0x616b686e,     // 'akhn'
	[System.ComponentModel.Description("Below-base Forms")] BelowBaseForms = 0x626c7766,     // 'blwf'
	[System.ComponentModel.Description("Below-base Mark Positioning")] BelowBaseMarkPositioning = 0x626c776d,     // 'blwm'
	[System.ComponentModel.Description("Below-base Substitutions")] BelowBaseSubstitutions = 0x626c7773,     // 'blws'
	[System.ComponentModel.Description("Contextual Alternates")] calt = 0x63616c74,     // 'calt'
	/// <summary>
	/// case is a reserved C# keyword, so the member is declared with the @ prefix. Code refers to
	/// it as OpenTypeFeature.@case, while reflection and ToString report the name without the @.
	/// </summary>
	[System.ComponentModel.Description("Case-Sensitive Forms")] @case = 0x63617365,     // 'case'
	/// <summary>
	/// Member names cannot contain a slash or spaces, so this readable text is available only
	/// through the attribute.
	/// </summary>
	[System.ComponentModel.Description("Glyph Composition / Decomposition")] GlyphCompositionDecomposition = 0x63636d70,     // 'ccmp'
	[System.ComponentModel.Description("Conjunct Form After Ro")] cfar = 0x63666172,     // 'cfar'
	[System.ComponentModel.Description("Conjunct Forms")] ConjunctForms = 0x636a6374,     // 'cjct'
	[System.ComponentModel.Description("Contextual Ligatures")] clig = 0x636c6967,     // 'clig'
	[System.ComponentModel.Description("Centered CJK Punctuation")] CenteredCjkPunctuation = 0x63706374,     // 'cpct'
	[System.ComponentModel.Description("Capital Spacing")] CapitalSpacing = 0x63707370,     // 'cpsp'
	[System.ComponentModel.Description("Contextual Swash")] ContextualSwash = 0x63737768,     // 'cswh'
	[System.ComponentModel.Description("Cursive Positioning")] curs = 0x63757273,     // 'curs'
	/// <summary>
	/// The enum names cv01 and cv99 only. A tag such as 'cv02' packs the same way, its last two
	/// bytes being the ASCII digits 0x30 and 0x32, giving 0x63763032; it can still be cast to this
	/// type but has no member name.
	/// </summary>
	[System.ComponentModel.Description("Character Variant 1")] CharacterVariant1 = 0x63763031,     // 'cv01'
	[System.ComponentModel.Description("Character Variant 99")] CharacterVariant99 = 0x63763939,     // 'cv99'
	/// <summary>
	/// Digits are ASCII too: '2' is 0x32, so 'c2pc' packs to 0x63327063. Because '2' sorts below
	/// the letters, this value is smaller than cv99 at 0x63763939 even though it is declared after
	/// it, so declaration order is not numeric order.
	/// </summary>
	[System.ComponentModel.Description("Petite Capitals From Capitals")] PetiteCapitalsFromCapitals = 0x63327063,     // 'c2pc'
	[System.ComponentModel.Description("Small Capitals From Capitals")] SmallCapitalsFromCapitals = 0x63327363,     // 'c2sc'
	[System.ComponentModel.Description("Distances")] dist = 0x64697374,     // 'dist'
	[System.ComponentModel.Description("Discretionary Ligatures")] dlig = 0x646c6967,     // 'dlig'
	[System.ComponentModel.Description("Denominators")] dnom = 0x646e6f6d,     // 'dnom'
	[System.ComponentModel.Description("Dotless Forms")] DotlessForms = 0x64746c73,     // 'dtls'
	[System.ComponentModel.Description("Expert Forms")] expt = 0x65787074,     // 'expt'
	[System.ComponentModel.Description("Final Glyph on Line Alternates")] falt = 0x66616c74,     // 'falt'
	/// <summary>
	/// fin2, fin3 and fina differ only in the last byte, 0x32, 0x33 and 0x61. Shifting right by 8
	/// gives 0x66696e for all three, which groups them as one family.
	/// </summary>
	[System.ComponentModel.Description("Terminal Forms #2")] TerminalForms2 = 0x66696e32,     // 'fin2'
	[System.ComponentModel.Description("Terminal Forms #3")] TerminalForms3 = 0x66696e33,     // 'fin3'
	[System.ComponentModel.Description("Terminal Forms")] fina = 0x66696e61,     // 'fina'
	[System.ComponentModel.Description("Flattened accent forms")] flac = 0x666c6163,     // 'flac'
	[System.ComponentModel.Description("Fractions")] frac = 0x66726163,     // 'frac'
	[System.ComponentModel.Description("Full Widths")] fwid = 0x66776964,     // 'fwid'
	[System.ComponentModel.Description("Half Forms")] half = 0x68616c66,     // 'half'
	[System.ComponentModel.Description("Halant Forms")] haln = 0x68616c6e,     // 'haln'
	[System.ComponentModel.Description("Alternate Half Widths")] halt = 0x68616c74,     // 'halt'
	[System.ComponentModel.Description("Historical Forms")] hist = 0x68697374,     // 'hist'
	[System.ComponentModel.Description("Horizontal Kana Alternates")] HorizontalKanaAlternates = 0x686b6e61,     // 'hkna'
	[System.ComponentModel.Description("Historical Ligatures")] hlig = 0x686c6967,     // 'hlig'
	/// <summary>
	/// The Obsolete attribute makes any code that names Hangul get a compiler warning with the
	/// given message; the value itself stays valid and can still be produced by a cast.
	/// </summary>
	[System.ComponentModel.Description("Hangul")] [Obsolete("DEPRECATED in 2016")] Hangul = 0x686e676c,     // 'hngl'
	/// <summary>
	/// Description text may hold any characters, including these parentheses; it is metadata only
	/// and has no effect on the numeric value.
	/// </summary>
	[System.ComponentModel.Description("Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)")] hojo = 0x686f6a6f,     // 'hojo'
	[System.ComponentModel.Description("Half Widths")] hwid = 0x68776964,     // 'hwid'
	[System.ComponentModel.Description("Initial Forms")] init = 0x696e6974,     // 'init'
	[System.ComponentModel.Description("Isolated Forms")] isol = 0x69736f6c,     // 'isol'
	[System.ComponentModel.Description("Italics")] ital = 0x6974616c,     // 'ital'
	[System.ComponentModel.Description("Justification Alternates")] jalt = 0x6a616c74,     // 'jalt'
	[System.ComponentModel.Description("JIS78 Forms")] Jis78Forms = 0x6a703738,     // 'jp78'
	[System.ComponentModel.Description("JIS83 Forms")] Jis83Forms = 0x6a703833,     // 'jp83'
	[System.ComponentModel.Description("JIS90 Forms")] Jis90Forms = 0x6a703930,     // 'jp90'
	/// <summary>
	/// The JIS members end in two digit bytes: 'jp78' is 0x6a703738, while 'jp04' is 0x6a703034,
	/// the smallest of the four even though it is declared last.
	/// </summary>
	[System.ComponentModel.Description("JIS2004 Forms")] Jis2004Forms = 0x6a703034,     // 'jp04'
	/// <summary>
	/// ToString on (OpenTypeFeature)0x6b65726e returns "kern", but on AboveBaseForms it returns
	/// that spelled-out name, not "abvf". Code that needs the four-letter tag must rebuild it from
	/// the value's bytes, not from the member name.
	/// </summary>
	[System.ComponentModel.Description("Kerning")] kern = 0x6b65726e,     // 'kern'
	[System.ComponentModel.Description("Left Bounds")] LeftBounds = 0x6c666264,     // 'lfbd'
	[System.ComponentModel.Description("Standard Ligatures")] liga = 0x6c696761,     // 'liga'
	[System.ComponentModel.Description("Leading Jamo Forms")] LeadingJamoForms = 0x6c6a6d6f,     // 'ljmo'
	[System.ComponentModel.Description("Lining Figures")] LiningFigures = 0x6c6e756d,     // 'lnum'
	[System.ComponentModel.Description("Localized Forms")] locl = 0x6c6f636c,     // 'locl'
	[System.ComponentModel.Description("Left-to-right alternates")] ltra = 0x6c747261,     // 'ltra'
	[System.ComponentModel.Description("Left-to-right mirrored forms")] LeftToRightMirroredForms = 0x6c74726d,     // 'ltrm'
	[System.ComponentModel.Description("Mark Positioning")] mark = 0x6d61726b,     // 'mark'
	[System.ComponentModel.Description("Medial Forms #2")] MedialForms2 = 0x6d656432,     // 'med2'
	[System.ComponentModel.Description("Medial Forms")] medi = 0x6d656469,     // 'medi'
	[System.ComponentModel.Description("Mathematical Greek")] MathematicalGreek = 0x6d67726b,     // 'mgrk'
	[System.ComponentModel.Description("Mark to Mark Positioning")] MarkToMarkPositioning = 0x6d6b6d6b,     // 'mkmk'
	[System.ComponentModel.Description("Mark Positioning via Substitution")] mset = 0x6d736574,     // 'mset'
	[System.ComponentModel.Description("Alternate Annotation Forms")] nalt = 0x6e616c74,     // 'nalt'
	[System.ComponentModel.Description("NLC Kanji Forms")] NlcKanjiForms = 0x6e6c636b,     // 'nlck'
	[System.ComponentModel.Description("Nukta Forms")] NuktaForms = 0x6e756b74,     // 'nukt'
	[System.ComponentModel.Description("Numerators")] Numerators = 0x6e756d72,     // 'numr'
	[System.ComponentModel.Description("Oldstyle Figures")] onum = 0x6f6e756d,     // 'onum'
	[System.ComponentModel.Description("Optical Bounds")] OpticalBounds = 0x6f706264,     // 'opbd'
	[System.ComponentModel.Description("Ordinals")] ordn = 0x6f72646e,     // 'ordn'
	[System.ComponentModel.Description("Ornaments")] ornm = 0x6f726e6d,     // 'ornm'
	[System.ComponentModel.Description("Proportional Alternate Widths")] palt = 0x70616c74,     // 'palt'
	[System.ComponentModel.Description("Petite Capitals")] pcap = 0x70636170,     // 'pcap'
	[System.ComponentModel.Description("Proportional Kana")] ProportionalKana = 0x706b6e61,     // 'pkna'
	[System.ComponentModel.Description("Proportional Figures")] ProportionalFigures = 0x706e756d,     // 'pnum'
	[System.ComponentModel.Description("Pre-Base Forms")] pref = 0x70726566,     // 'pref'
	[System.ComponentModel.Description("Pre-base Substitutions")] pres = 0x70726573,     // 'pres'
	[System.ComponentModel.Description("Post-base Forms")] PostBaseForms = 0x70737466,     // 'pstf'
	[System.ComponentModel.Description("Post-base Substitutions")] PostBaseSubstitutions = 0x70737473,     // 'psts'
	[System.ComponentModel.Description("Proportional Widths")] pwid = 0x70776964,     // 'pwid'
	[System.ComponentModel.Description("Quarter Widths")] qwid = 0x71776964,     // 'qwid'
	[System.ComponentModel.Description("Randomize")] rand = 0x72616e64,     // 'rand'
	[System.ComponentModel.Description("Required Contextual Alternates")] RequiredContextualAlternates = 0x72636c74,     // 'rclt'
	[System.ComponentModel.Description("Rakar Forms")] RakarForms = 0x726b7266,     // 'rkrf'
	[System.ComponentModel.Description("Required Ligatures")] rlig = 0x726c6967,     // 'rlig'
	[System.ComponentModel.Description("Reph Forms")] RephForms = 0x72706866,     // 'rphf'
	[System.ComponentModel.Description("Right Bounds")] RightBounds = 0x72746264,     // 'rtbd'
	[System.ComponentModel.Description("Right-to-left alternates")] rtla = 0x72746c61,     // 'rtla'
	[System.ComponentModel.Description("Right-to-left mirrored forms")] RightToLeftMirroredForms = 0x72746c6d,     // 'rtlm'
	[System.ComponentModel.Description("Ruby Notation Forms")] ruby = 0x72756279,     // 'ruby'
	[System.ComponentModel.Description("Required Variation Alternates")] RequiredVariationAlternates = 0x7276726e,     // 'rvrn'
	[System.ComponentModel.Description("Stylistic Alternates")] salt = 0x73616c74,     // 'salt'
	[System.ComponentModel.Description("Scientific Inferiors")] sinf = 0x73696e66,     // 'sinf'
	[System.ComponentModel.Description("Optical size")] size = 0x73697a65,     // 'size'
	[System.ComponentModel.Description("Small Capitals")] SmallCapitals = 0x736d6370,     // 'smcp'
	[System.ComponentModel.Description("Simplified Forms")] SimplifiedForms = 0x736d706c,     // 'smpl'
	/// <summary>
	/// The stylistic sets differ only in their last two bytes, which are ASCII digits: ss01 is
	/// 0x73733031 and ss09 is 0x73733039.
	/// </summary>
	[System.ComponentModel.Description("Stylistic Set 1")] StylisticSet1 = 0x73733031,     // 'ss01'
	[System.ComponentModel.Description("Stylistic Set 2")] StylisticSet2 = 0x73733032,     // 'ss02'
	[System.ComponentModel.Description("Stylistic Set 3")] StylisticSet3 = 0x73733033,     // 'ss03'
	[System.ComponentModel.Description("Stylistic Set 4")] StylisticSet4 = 0x73733034,     // 'ss04'
	[System.ComponentModel.Description("Stylistic Set 5")] StylisticSet5 = 0x73733035,     // 'ss05'
	[System.ComponentModel.Description("Stylistic Set 6")] StylisticSet6 = 0x73733036,     // 'ss06'
	[System.ComponentModel.Description("Stylistic Set 7")] StylisticSet7 = 0x73733037,     // 'ss07'
	[System.ComponentModel.Description("Stylistic Set 8")] StylisticSet8 = 0x73733038,     // 'ss08'
	[System.ComponentModel.Description("Stylistic Set 9")] StylisticSet9 = 0x73733039,     // 'ss09'
	/// <summary>
	/// The values are not consecutive integers: after ss09 at 0x73733039 the tens digit changes, so
	/// ss10 is 0x73733130, a jump of 0xF7 (247). A set's value cannot be found by adding its number
	/// to StylisticSet1.
	/// </summary>
	[System.ComponentModel.Description("Stylistic Set 10")] StylisticSet10 = 0x73733130,     // 'ss10'
	[System.ComponentModel.Description("Stylistic Set 11")] StylisticSet11 = 0x73733131,     // 'ss11'
	/// <summary>
	/// A set's value can be built as 0x73730000 | ('0' + n / 10) &lt;&lt; 8 | ('0' + n % 10). For n
	/// = 12 that is 0x31 &lt;&lt; 8 | 0x32 = 0x3132, giving 0x73733132, the value declared here.
	/// </summary>
	[System.ComponentModel.Description("Stylistic Set 12")] StylisticSet12 = 0x73733132,     // 'ss12'
	[System.ComponentModel.Description("Stylistic Set 13")] StylisticSet13 = 0x73733133,     // 'ss13'
	[System.ComponentModel.Description("Stylistic Set 14")] StylisticSet14 = 0x73733134,     // 'ss14'
	[System.ComponentModel.Description("Stylistic Set 15")] StylisticSet15 = 0x73733135,     // 'ss15'
	[System.ComponentModel.Description("Stylistic Set 16")] StylisticSet16 = 0x73733136,     // 'ss16'
	[System.ComponentModel.Description("Stylistic Set 17")] StylisticSet17 = 0x73733137,     // 'ss17'
	[System.ComponentModel.Description("Stylistic Set 18")] StylisticSet18 = 0x73733138,     // 'ss18'
	[System.ComponentModel.Description("Stylistic Set 19")] StylisticSet19 = 0x73733139,     // 'ss19'
	/// <summary>
	/// StylisticSet20 is the highest set named; its tens digit '2' (0x32) gives 0x73733230.
	/// </summary>
	[System.ComponentModel.Description("Stylistic Set 20")] StylisticSet20 = 0x73733230,     // 'ss20'
	[System.ComponentModel.Description("Math script style alternates")] ssty = 0x73737479,     // 'ssty'
	[System.ComponentModel.Description("Stretching Glyph Decomposition")] StretchingGlyphDecomposition = 0x73746368,     // 'stch'
	[System.ComponentModel.Description("Subscript")] subs = 0x73756273,     // 'subs'
	[System.ComponentModel.Description("Superscript")] sups = 0x73757073,     // 'sups'
	[System.ComponentModel.Description("Swash")] Swash = 0x73777368,     // 'swsh'
	[System.ComponentModel.Description("Titling")] titl = 0x7469746c,     // 'titl'
	[System.ComponentModel.Description("Trailing Jamo Forms")] TrailingJamoForms = 0x746a6d6f,     // 'tjmo'
	[System.ComponentModel.Description("Traditional Name Forms")] tnam = 0x746e616d,     // 'tnam'
	[System.ComponentModel.Description("Tabular Figures")] TabularFigures = 0x746e756d,     // 'tnum'
	[System.ComponentModel.Description("Traditional Forms")] trad = 0x74726164,     // 'trad'
	[System.ComponentModel.Description("Third Widths")] twid = 0x74776964,     // 'twid'
	[System.ComponentModel.Description("Unicase")] unic = 0x756e6963,     // 'unic'
	[System.ComponentModel.Description("Alternate Vertical Metrics")] valt = 0x76616c74,     // 'valt'
	[System.ComponentModel.Description("Vattu Variants")] vatu = 0x76617475,     // 'vatu'
	[System.ComponentModel.Description("Vertical Writing")] vert = 0x76657274,     // 'vert'
	[System.ComponentModel.Description("Alternate Vertical Half Metrics")] vhal = 0x7668616c,     // 'vhal'
	[System.ComponentModel.Description("Vowel Jamo Forms")] VowelJamoForms = 0x766a6d6f,     // 'vjmo'
	[System.ComponentModel.Description("Vertical Kana Alternates")] VerticalKanaAlternates = 0x766b6e61,     // 'vkna'
	[System.ComponentModel.Description("Vertical Kerning")] VerticalKerning = 0x766b726e,     // 'vkrn'
	[System.ComponentModel.Description("Proportional Alternate Vertical Metrics")] vpal = 0x7670616c,     // 'vpal'
	/// <summary>
	/// vrt2 and vrtr share the first three bytes 0x767274; the fourth byte, 0x32 against 0x72, is
	/// the only difference between the two rotation features.
	/// </summary>
	[System.ComponentModel.Description("Vertical Alternates and Rotation")] VerticalAlternatesAndRotation = 0x76727432,     // 'vrt2'
	[System.ComponentModel.Description("Vertical Alternates for Rotation")] VerticalAlternatesForRotation = 0x76727472,     // 'vrtr'
	/// <summary>
	/// Every byte of every value here is printable ASCII, below 0x80, so no member reaches
	/// 0x80000000 and none uses the top bit of the uint.
	/// </summary>
	[System.ComponentModel.Description("Slashed Zero")] zero = 0x7a65726f,     // 'zero'
}
