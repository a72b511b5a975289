/*
 * Gives each OpenType layout feature a uint made from its four-character tag, with the first
 * character in the top byte: for Kerning, 'k' 0x6B, 'e' 0x65, 'r' 0x72 and 'n' 0x6E combine to
 * 0x6B65726E. Because the first character lands in the most significant byte, writing a value
 * big-endian yields the tag's characters in order, and comparing two values numerically orders
 * them the way the tags' ASCII text would compare. Every tag character here is below 0x80, which
 * the uint underlying type depends on.
 */
#nullable disable

/// <summary>
/// Each expression is an int constant: a char promotes to int before the shift, and &lt;&lt; binds
/// tighter than |, so the parentheses only group. The result converts to uint only because it is a
/// non-negative constant; a first character of 0x80 or above would make the top shift negative and
/// the member would fail to compile. A character above 0xFF in a lower position would spill into
/// the byte above it without any error. Two members built from the same four characters would get
/// the same value, so turning such a value back into a name could return either of them.
/// </summary>
enum OpenTypeFeature2 : uint
{
	/// <summary>
	/// A repeated letter simply repeats its byte: 'a' 0x61 fills both of the top two bytes here.
	/// </summary>
	AccessAllAlternates = 'a' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x61616C74
	AboveBaseForms = 'a' << 24 | ('b' << 16) | ('v' << 8) | 'f', // 0x61627666
	AboveBaseMarkPositioning = 'a' << 24 | ('b' << 16) | ('v' << 8) | 'm', // 0x6162766D
	AboveBaseSubstitutions = 'a' << 24 | ('b' << 16) | ('v' << 8) | 's', // 0x61627673
	AlternativeFractions = 'a' << 24 | ('f' << 16) | ('r' << 8) | 'c', // 0x61667263
	Akhand = 'a' << 24 | ('k' << 16) | ('h' << 8) | 'n', // 0x616b686e
	BelowBaseForms = 'b' << 24 | ('l' << 16) | ('w' << 8) | 'f', // 0x626c7766
	BelowBaseMarkPositioning = 'b' << 24 | ('l' << 16) | ('w' << 8) | 'm', // 0x626c776D
	BelowBaseSubstitutions = 'b' << 24 | ('l' << 16) | ('w' << 8) | 's', // 0x626c7773
	ContextualAlternates = 'c' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x63616c74
	CaseSensitiveForms = 'c' << 24 | ('a' << 16) | ('s' << 8) | 'e', // 0x63617365
	GlyphCompositionDecomposition = 'c' << 24 | ('c' << 16) | ('m' << 8) | 'p', // 0x63636D70
	ConjunctFormAfterRo = 'c' << 24 | ('f' << 16) | ('a' << 8) | 'r', // 0x63666172
	ConjunctForms = 'c' << 24 | ('j' << 16) | ('c' << 8) | 't', // 0x636A6374
	ContextualLigatures = 'c' << 24 | ('l' << 16) | ('i' << 8) | 'g', // 0x636C6967
	CenteredCjkPunctuation = 'c' << 24 | ('p' << 16) | ('c' << 8) | 't', // 0x63706374
	CapitalSpacing = 'c' << 24 | ('p' << 16) | ('s' << 8) | 'p', // 0x63707370
	ContextualSwash = 'c' << 24 | ('s' << 16) | ('w' << 8) | 'h', // 0x63737768
	CursivePositioning = 'c' << 24 | ('u' << 16) | ('r' << 8) | 's', // 0x63757273
	/// <summary>
	/// Digits are ordinary tag characters: '2' is 0x32, so 'c','2','p','c' packs to a value below
	/// every other tag starting with 'c', because their second characters are letters from 0x61 up.
	/// </summary>
	PetiteCapitalsFromCapitals = 'c' << 24 | ('2' << 16) | ('p' << 8) | 'c', // 0x63327063
	SmallCapitalsFromCapitals = 'c' << 24 | ('2' << 16) | ('s' << 8) | 'c', // 0x63327363
	Distances = 'd' << 24 | ('i' << 16) | ('s' << 8) | 't', // 0x64697374
	DiscretionaryLigatures = 'd' << 24 | ('l' << 16) | ('i' << 8) | 'g', // 0x646C6967
	Denominators = 'd' << 24 | ('n' << 16) | ('o' << 8) | 'm', // 0x646E6F6D
	DotlessForms = 'd' << 24 | ('t' << 16) | ('l' << 8) | 's', // 0x64746C73
	ExpertForms = 'e' << 24 | ('x' << 16) | ('p' << 8) | 't', // 0x65787074
	FinalGlyphOnLineAlternates = 'f' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x66616C74
	/// <summary>
	/// The three fin tags share their top three bytes, 0x66696E, and differ only in the low byte,
	/// so masking with 0xFFFFFF00 cannot tell them apart.
	/// </summary>
	TerminalForm2 = 'f' << 24 | ('i' << 16) | ('n' << 8) | '2', // 0x66696E32
	TerminalForm3 = 'f' << 24 | ('i' << 16) | ('n' << 8) | '3', // 0x66696E33
	TerminalForms = 'f' << 24 | ('i' << 16) | ('n' << 8) | 'a', // 0x66696E61
	FlattenedAscentForms = 'f' << 24 | ('l' << 16) | ('a' << 8) | 'c', // 0x666C6163
	Fractions = 'f' << 24 | ('r' << 16) | ('a' << 8) | 'c', // 0x66726163
	FullWidths = 'f' << 24 | ('w' << 16) | ('i' << 8) | 'd', // 0x66776964
	HalfForms = 'h' << 24 | ('a' << 16) | ('l' << 8) | 'f', // 0x68616C66
	HalantForms = 'h' << 24 | ('a' << 16) | ('l' << 8) | 'n', // 0x68616C6E
	AlternateHalfWidths = 'h' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x68616C74
	HistoricalForms = 'h' << 24 | ('i' << 16) | ('s' << 8) | 't', // 0x68697374
	HorizontalKanaAlternates = 'h' << 24 | ('k' << 16) | ('n' << 8) | 'a', // 0x686B6E61
	HistoricalLigatures = 'h' << 24 | ('l' << 16) | ('i' << 8) | 'g', // 0x686C6967
	Hangul = 'h' << 24 | ('n' << 16) | ('g' << 8) | 'l', // 0x686E676C
	HojoKanjiForms = 'h' << 24 | ('o' << 16) | ('j' << 8) | 'o', // 0x686F6A6F
	HalfWidths = 'h' << 24 | ('w' << 16) | ('i' << 8) | 'd', // 0x68776964
	InitialForms = 'i' << 24 | ('n' << 16) | ('i' << 8) | 't', // 0x696E6974
	IsolatedForms = 'i' << 24 | ('s' << 16) | ('o' << 8) | 'l', // 0x69736F6C
	Italics = 'i' << 24 | ('t' << 16) | ('a' << 8) | 'l', // 0x6974616C
	JustificationAlternates = 'j' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x6A616C74
	/// <summary>
	/// The four JIS members share the upper bytes 'j' 0x6A and 'p' 0x70, so their values all fall
	/// between 0x6A700000 and 0x6A70FFFF.
	/// </summary>
	Jis78Forms = 'j' << 24 | ('p' << 16) | ('7' << 8) | '8', // 0x6A703738
	Jis83Forms = 'j' << 24 | ('p' << 16) | ('8' << 8) | '3', // 0x6A703833
	Jis90Forms = 'j' << 24 | ('p' << 16) | ('9' << 8) | '0', // 0x6A703930
	/// <summary>
	/// The year in the name is not in the value: only the digit characters '0' (0x30) and '4'
	/// (0x34) follow 'j' and 'p'.
	/// </summary>
	Jis2004 = 'j' << 24 | ('p' << 16) | ('0' << 8) | '4', // 0x6A703034
	/// <summary>
	/// Shares a word with VerticalKerning but not a leading byte: 'kern' starts with 0x6B and
	/// 'vkrn' with 0x76, so the two values are far apart.
	/// </summary>
	Kerning = 'k' << 24 | ('e' << 16) | ('r' << 8) | 'n', // 0x6B65726E
	LeftBounds = 'l' << 24 | ('f' << 16) | ('b' << 8) | 'd', // 0x6C666264
	Ligatures = 'l' << 24 | ('i' << 16) | ('g' << 8) | 'a', // 0x6C696761
	LeadingJamoForms = 'l' << 24 | ('j' << 16) | ('m' << 8) | 'o', // 0x6C6A6D6F
	LiningFigures = 'l' << 24 | ('n' << 16) | ('u' << 8) | 'm', // 0x6C6E756D
	LocalizedForms = 'l' << 24 | ('o' << 16) | ('c' << 8) | 'l', // 0x6C6F636C
	LeftToRightGlyphAlternates = 'l' << 24 | ('t' << 16) | ('r' << 8) | 'a', // 0x6C747261
	LeftToRightMirroredForms = 'l' << 24 | ('t' << 16) | ('r' << 8) | 'm', // 0x6C74726D
	MarkPositioning = 'm' << 24 | ('a' << 16) | ('r' << 8) | 'k', // 0x6D61726B
	MedialForms2 = 'm' << 24 | ('e' << 16) | ('d' << 8) | '2', // 0x6D656432
	MedialForms = 'm' << 24 | ('e' << 16) | ('d' << 8) | 'i', // 0x6D656469
	MathematicalGreek = 'm' << 24 | ('g' << 16) | ('r' << 8) | 'k', // 0x6D67726B
	MarkToMarkPositioning = 'm' << 24 | ('k' << 16) | ('m' << 8) | 'k', // 0x6D6B6D6B
	/// <summary>
	/// Its name is the tag itself; the value follows the same packing as every other member.
	/// </summary>
	Mset = 'm' << 24 | ('s' << 16) | ('e' << 8) | 't', // 0x6D736574
	AlternateAnnotationForms = 'n' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x6E616C74
	NlcKanjiForms = 'n' << 24 | ('l' << 16) | ('c' << 8) | 'k', // 0x6e6c636b
	NuktaForms = 'n' << 24 | ('u' << 16) | ('k' << 8) | 't', // 0x6E756B74
	Numerators = 'n' << 24 | ('u' << 16) | ('m' << 8) | 'r', // 0x6E756D72
	OldstyleFigures = 'o' << 24 | ('n' << 16) | ('u' << 8) | 'm', // 0x6F6E756D
	OpticalBounds = 'o' << 24 | ('p' << 16) | ('b' << 8) | 'd', // 0x6F706264
	Ordinals = 'o' << 24 | ('r' << 16) | ('d' << 8) | 'n', // 0x6F72646E
	Ornaments = 'o' << 24 | ('r' << 16) | ('n' << 8) | 'm', // 0x6F726E6D
	ProportionalAlternateWidths = 'p' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x70616C74
	PetiteCapitals = 'p' << 24 | ('c' << 16) | ('a' << 8) | 'p', // 0x70636170
	ProportionalKana = 'p' << 24 | ('k' << 16) | ('n' << 8) | 'a', // 0x706B6E61
	ProportionalFigures = 'p' << 24 | ('n' << 16) | ('u' << 8) | 'm', // 0x706E756D
	PreBaseForms = 'p' << 24 | ('r' << 16) | ('e' << 8) | 'f', // 0x70726566
	PreBaseSubstitutions = 'p' << 24 | ('r' << 16) | ('e' << 8) | 's', // 0x70726573
	PostBaseForms = 'p' << 24 | ('s' << 16) | ('t' << 8) | 'f', // 0x70737466
	PostBaseSubstitutions = 'p' << 24 | ('s' << 16) | ('t' << 8) | 's', // 0x70737473
	ProportionalWidths = 'p' << 24 | ('w' << 16) | ('i' << 8) | 'd', // 0x70776964
	QuarterWidths = 'q' << 24 | ('w' << 16) | ('i' << 8) | 'd', // 0x71776964
	Randomize = 'r' << 24 | ('a' << 16) | ('n' << 8) | 'd', // 0x72616E64
	RequiredContextualAlternates = 'r' << 24 | ('c' << 16) | ('l' << 8) | 't', // 0x72636c74
	RequiredLigatures = 'r' << 24 | ('l' << 16) | ('i' << 8) | 'g', // 0x726c6967
	RakarForms = 'r' << 24 | ('k' << 16) | ('r' << 8) | 'f', // 0x726b7266
	RephForm = 'r' << 24 | ('p' << 16) | ('h' << 8) | 'f', // 0x72706866
	RightBounds = 'r' << 24 | ('t' << 16) | ('b' << 8) | 'd', // 0x72746264
	RightToLeftAlternates = 'r' << 24 | ('t' << 16) | ('l' << 8) | 'a', // 0x72746C61
	RightToLeftMirroredForms = 'r' << 24 | ('t' << 16) | ('l' << 8) | 'm', // 0x72746C6D
	RubyNotationForms = 'r' << 24 | ('u' << 16) | ('b' << 8) | 'y', // 0x72756279
	RequiredVariationAlternates = 'r' << 24 | ('v' << 16) | ('r' << 8) | 'n', // 0x7276726E
	StylisticAlternates = 's' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x73616c74
	ScientificInferiors = 's' << 24 | ('i' << 16) | ('n' << 8) | 'f', // 0x73696E66
	OpticalSize = 's' << 24 | ('i' << 16) | ('z' << 8) | 'e', // 0x73697A65
	SmallCapitals = 's' << 24 | ('m' << 16) | ('c' << 8) | 'p', // 0x736D6370
	SimplifiedForms = 's' << 24 | ('m' << 16) | ('p' << 8) | 'l', // 0x736D706C
	MathScriptStyleAlternates = 's' << 24 | ('s' << 16) | ('t' << 8) | 'y', // 0x73737479
	StretchingGlyphDecomposition = 's' << 24 | ('t' << 16) | ('c' << 8) | 'h', // 0x73746368
	Subscript = 's' << 24 | ('u' << 16) | ('b' << 8) | 's', // 0x73756273
	Superscript = 's' << 24 | ('u' << 16) | ('p' << 8) | 's', // 0x73757073
	Swash = 's' << 24 | ('w' << 16) | ('s' << 8) | 'h', // 0x73777368
	Titling = 't' << 24 | ('i' << 16) | ('t' << 8) | 'l', // 0x7469746C
	TrailingJamoForms = 't' << 24 | ('j' << 16) | ('m' << 8) | 'o', // 0x746A6D6F
	TraditionalNameForms = 't' << 24 | ('n' << 16) | ('a' << 8) | 'm', // 0x746E616D
	TabularFigures = 't' << 24 | ('n' << 16) | ('u' << 8) | 'm', // 0x746E756D
	TraditionalForms = 't' << 24 | ('r' << 16) | ('a' << 8) | 'd', // 0x74726164
	ThirdWidths = 't' << 24 | ('w' << 16) | ('i' << 8) | 'd', // 0x74776964
	Unicase = 'u' << 24 | ('n' << 16) | ('i' << 8) | 'c', // 0x756E6963
	AlternateVerticalMetrics = 'v' << 24 | ('a' << 16) | ('l' << 8) | 't', // 0x76616C74
	VattuVariants = 'v' << 24 | ('a' << 16) | ('t' << 8) | 'u', // 0x76617475
	VerticalAlternates = 'v' << 24 | ('e' << 16) | ('r' << 8) | 't', // 0x76657274
	AlternateVerticalHalfMetrics = 'v' << 24 | ('h' << 16) | ('a' << 8) | 'l', // 0x7668616c
	VowelJamoForms = 'v' << 24 | ('j' << 16) | ('m' << 8) | 'o', // 0x766A6D6F
	VerticalKanaAlternates = 'v' << 24 | ('k' << 16) | ('n' << 8) | 'a', // 0x766B6E61
	VerticalKerning = 'v' << 24 | ('k' << 16) | ('r' << 8) | 'n', // 0x766B726E
	ProportionalAlternateVerticalMetrics = 'v' << 24 | ('p' << 16) | ('a' << 8) | 'l', // 0x7670616c
	/// <summary>
	/// Shares 'v','r','t' with the next member and differs only in the last byte, '2' 0x32 against
	/// 'r' 0x72, a gap of 0x40.
	/// </summary>
	VerticalAlternatesAndRotation = 'v' << 24 | ('r' << 16) | ('t' << 8) | '2', // 0x76727432
	VerticalAlternatesForRotation = 'v' << 24 | ('r' << 16) | ('t' << 8) | 'r', // 0x76727472
	/// <summary>
	/// 'z' is 0x7A, the highest first character in this enum, so this is the largest value and
	/// still below 0x80000000, positive as an int constant.
	/// </summary>
	SlashedZero = 'z' << 24 | ('e' << 16) | ('r' << 8) | 'o', // 0x7A65726F
}
