/*
 * Turns an RTF byte stream into tokens, one per call to Advance. Input is read through a
 * BinaryReader whose encoding maps each byte to one char. Each read is classified as a group
 * brace, a semicolon, a backslash control, a binary payload or a run of text. Control-word names
 * are looked up in a static table that maps them to an RtfDestination category, and names not in
 * the table get NotSupported. The current token, the previous token and a flag for "just after a
 * group start" carry over between calls, and how separators and spaces are handled depends on the
 * kind of the token read last, so tokens must be read in order. Text runs made only of spaces are
 * moved into a plain-text accumulator instead of becoming tokens, and callers drain it with
 * TakePlainText or ClearPlainText.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// Pull-style tokenizer that owns its BinaryReader. Close and Dispose close that reader, and with
/// it the input stream, because the reader is built without a leave-open option.
/// </summary>
internal sealed class RtfReader : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.IO.BinaryReader reader;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RtfToken previousToken;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RtfToken currentToken;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Encoding encoding;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isEncodingFixed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isAfterGroupStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isTokenReady;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StringBuilder buffer = new StringBuilder();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StringBuilder plainText = new StringBuilder();
    /// <summary>
    /// A non-null encoding locks the reader to that encoding for its whole life. With null, the
    /// encoding can be chosen later through SetEncoding. BinaryReader.PeekChar returns -1 when the
    /// base stream cannot seek, so on such a stream the first token is already an EofToken.
    /// </summary>
    public RtfReader(System.IO.Stream input, Encoding encoding)
    {
        this.encoding = encoding;
        this.isEncodingFixed = encoding != null;
        // GetReaderEncoding swaps a null or multi-byte encoding for a single-byte one before the
        // reader is created.
        this.reader = new System.IO.BinaryReader(input, GetReaderEncoding(encoding));
    }

    /// <summary>
    /// Maps a control-word name to the category ReadControlWord attaches to its token. The default
    /// comparer makes lookups case-sensitive and ordinal. Adding a name that is already present
    /// makes the collection initializer throw while the type is being initialized. Any name missing
    /// from the table is tagged NotSupported rather than rejected.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, RtfDestination> destinations = new Dictionary<string, RtfDestination>
    {
        // header information
        { ResourceStrings.GetString(-1864906729), RtfDestination.HeaderInformation }, { ResourceStrings.GetString(-1864908684), RtfDestination.HeaderInformation }, { ResourceStrings.GetString(-1864906723), RtfDestination.HeaderInformation }, { ResourceStrings.GetString(-1864906737), RtfDestination.HeaderInformation }, { ResourceStrings.GetString(-1864906636), RtfDestination.HeaderInformation }, { ResourceStrings.GetString(-1864908679), RtfDestination.HeaderInformation },

        // font table
        { ResourceStrings.GetString(-1864906650), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864906772), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864906507), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864906799), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864906814), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907213), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907228), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907243), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907258), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907145), RtfDestination.FontTable }, { ResourceStrings.GetString(-1864907144), RtfDestination.FontTable },

        // color table
        { ResourceStrings.GetString(-1864906648), RtfDestination.ColorTable }, { ResourceStrings.GetString(-1865292003), RtfDestination.ColorTable }, { ResourceStrings.GetString(-1865293677), RtfDestination.ColorTable }, { ResourceStrings.GetString(-1865293277), RtfDestination.ColorTable },

        // style sheet
        { ResourceStrings.GetString(-1864906663), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864906522), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864908735), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864906537), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864908619), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864904931), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864908634), RtfDestination.StyleSheet }, { ResourceStrings.GetString(-1864906533), RtfDestination.StyleSheet },

        // list table
        { ResourceStrings.GetString(-1864906680), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864906548), RtfDestination.ListTable }, { ResourceStrings.GetString(-1865304010), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864908645), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864908662), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904918), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904902), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904947), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904834), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904850), RtfDestination.ListTable },
        { ResourceStrings.GetString(-1864904880), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864908566), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864908549), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904895), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904770), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904791), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904825), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904714), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904730), RtfDestination.ListTable }, { ResourceStrings.GetString(-1864904749), RtfDestination.ListTable },

        // list override table
        { ResourceStrings.GetString(-1864906568), RtfDestination.ListOverrideTable }, { ResourceStrings.GetString(-1864905095), RtfDestination.ListOverrideTable }, { ResourceStrings.GetString(-1864905130), RtfDestination.ListOverrideTable }, { ResourceStrings.GetString(-1864905138), RtfDestination.ListOverrideTable }, { ResourceStrings.GetString(-1864907159), RtfDestination.ListOverrideTable }, { ResourceStrings.GetString(-1864907200), RtfDestination.ListOverrideTable },

        // document formatting properties
        { ResourceStrings.GetString(-1865292860), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865214050), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865214036), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865397136), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865335489), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865335091), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865288202), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865215774), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865214193), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865390548), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864903997), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904395), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904411), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904425), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905296), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864906351), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864906344), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865290821), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865286437), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865156478), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864906353), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905446), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905461), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905348), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905365), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908695), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907098), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905025), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905054), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865341878), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864905299), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905327), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905339), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905335), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865407906), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904997), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905430), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905013), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905412), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904436), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864904322), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904338), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904353), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905067), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864905085), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904973), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864904989), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864906914), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865343571), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1865395401), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864907986), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908029), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907923), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907970), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908015), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907951), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907913), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907849), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907848), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907785), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864907800), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908272), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864907833), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908273), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908200), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908144), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908076), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908504), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908436), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908384), RtfDestination.DocumentFormat },
        { ResourceStrings.GetString(-1864908316), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908213), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908158), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908090), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908518), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908450), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908398), RtfDestination.DocumentFormat }, { ResourceStrings.GetString(-1864908331), RtfDestination.DocumentFormat },

        // section formatting properties
        { ResourceStrings.GetString(-1864898083), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905219), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905628), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905614), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904384), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904270), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904284), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904298), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905247), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904295), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864904308), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904194), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904224), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904239), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905263), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905276), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905673), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905689), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904687), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904587), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864904701), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904601), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905642), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905657), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905656), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905543), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905558), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905574), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905588), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905683), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864905697), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905725), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904669), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904653), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864904254), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1865407593), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905474), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905502), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905519), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864905526), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864905531), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864907910), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864907964), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864907864), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864907880), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864907784), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908235), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908163), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908253), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908181), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864908099), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908045), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908489), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908533), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908465), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908413), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908347), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908113), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908060), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908488), RtfDestination.SectionFormat },
        { ResourceStrings.GetString(-1864908420), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908368), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908300), RtfDestination.SectionFormat }, { ResourceStrings.GetString(-1864908747), RtfDestination.SectionFormat },

        // header and footer properties
        { ResourceStrings.GetString(-1865396223), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904599), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904543), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904613), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1865395632), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904627), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904557), RtfDestination.HeadersAndFooters }, { ResourceStrings.GetString(-1864904513), RtfDestination.HeadersAndFooters },

        // paragraph text formatting properties
        { ResourceStrings.GetString(-1865225688), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864898110), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864898501), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864898513), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864897905), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864900831), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864902818), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864902825), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864902843), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864899358), RtfDestination.ParagraphTextFormat },
        { ResourceStrings.GetString(-1865319199), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1865005909), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864907114), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864899361), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864904768), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864907109), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1865266305), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864907136), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864899386), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901733), RtfDestination.ParagraphTextFormat },
        { ResourceStrings.GetString(-1864901758), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864907019), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1865323459), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901643), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864907014), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1865288840), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901640), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901834), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901856), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901868), RtfDestination.ParagraphTextFormat },
        { ResourceStrings.GetString(-1864901863), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901766), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901876), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864899398), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864899401), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864901782), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864898540), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864898554), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903491), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903509), RtfDestination.ParagraphTextFormat },
        { ResourceStrings.GetString(-1864903600), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903602), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903642), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903663), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903669), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903578), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903526), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903542), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903430), RtfDestination.ParagraphTextFormat }, { ResourceStrings.GetString(-1864903446), RtfDestination.ParagraphTextFormat },
        { ResourceStrings.GetString(-1864901739), RtfDestination.ParagraphTextFormat },

        // paragraph border properties
        { ResourceStrings.GetString(-1864902836), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864902736), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864902748), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864902744), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864907025), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864907055), RtfDestination.ParagraphBorders }, { ResourceStrings.GetString(-1864907069), RtfDestination.ParagraphBorders },

        // paragraph tab properties
        { ResourceStrings.GetString(-1864899200), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864899082), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864899076), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864899104), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864899116), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864899129), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1865005534), RtfDestination.ParagraphTabs }, { ResourceStrings.GetString(-1864960850), RtfDestination.ParagraphTabs },

        // border properties
        { ResourceStrings.GetString(-1864899159), RtfDestination.Borders }, { ResourceStrings.GetString(-1864899172), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903837), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903852), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903848), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903861), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903750), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903764), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903779), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903796), RtfDestination.Borders },
        { ResourceStrings.GetString(-1864903684), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903701), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903716), RtfDestination.Borders }, { ResourceStrings.GetString(-1864903733), RtfDestination.Borders }, { ResourceStrings.GetString(-1864904150), RtfDestination.Borders }, { ResourceStrings.GetString(-1864904187), RtfDestination.Borders }, { ResourceStrings.GetString(-1864904076), RtfDestination.Borders },

        // paragraph list properties
        { ResourceStrings.GetString(-1864897896), RtfDestination.ParagraphLists }, { ResourceStrings.GetString(-1865404415), RtfDestination.ParagraphLists }, { ResourceStrings.GetString(-1864898550), RtfDestination.ParagraphLists },

        // paragraph numbering format
        { ResourceStrings.GetString(-1864898437), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864907063), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864897900), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898496), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898480), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898383), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898395), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898409), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898407), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898420), RtfDestination.ParagraphNumberingFormat },
        { ResourceStrings.GetString(-1864907460), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898305), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898348), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898335), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898361), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864898356), RtfDestination.ParagraphNumberingFormat }, { ResourceStrings.GetString(-1864896719), RtfDestination.ParagraphNumberingFormat },

        // paragraph numbering font format
        { ResourceStrings.GetString(-1864896730), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896724), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896751), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896762), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896756), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896654), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896667), RtfDestination.ParagraphNumberingFontFormat }, { ResourceStrings.GetString(-1864896681), RtfDestination.ParagraphNumberingFontFormat },

        // paragraph numbering underline style
        { ResourceStrings.GetString(-1864902756), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902673), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902700), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902713), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902771), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864903105), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864903121), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902658), RtfDestination.ParagraphNumberingUnderlineStyle }, { ResourceStrings.GetString(-1864902709), RtfDestination.ParagraphNumberingUnderlineStyle },

        // table formatting properties
        { ResourceStrings.GetString(-1865327700), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902119), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902026), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902045), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902064), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902067), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864901960), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864898265), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897848), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903138), RtfDestination.TableFormat },
        { ResourceStrings.GetString(-1864903165), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903160), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864901997), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902010), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864907475), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903043), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903087), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903057), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864903101), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902987), RtfDestination.TableFormat },
        { ResourceStrings.GetString(-1864903001), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897145), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897117), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897143), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897131), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897059), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897029), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897074), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897044), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897515), RtfDestination.TableFormat },
        { ResourceStrings.GetString(-1864897473), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897512), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897502), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897425), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897525), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897455), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897411), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864901899), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864897827), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864902100), RtfDestination.TableFormat },
        { ResourceStrings.GetString(-1864896586), RtfDestination.TableFormat }, { ResourceStrings.GetString(-1864896602), RtfDestination.TableFormat },

        // table positioning
        { ResourceStrings.GetString(-1864896777), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896774), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896786), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896816), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896829), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897226), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897223), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897237), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897252), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897280), RtfDestination.TablePositioning },
        { ResourceStrings.GetString(-1864897015), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896900), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896928), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896941), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896954), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896951), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896836), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896849), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896878), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864896890), RtfDestination.TablePositioning },
        { ResourceStrings.GetString(-1864897167), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897170), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897190), RtfDestination.TablePositioning }, { ResourceStrings.GetString(-1864897208), RtfDestination.TablePositioning },

        // table row formatting properties
        { ResourceStrings.GetString(-1864897888), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864907489), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864907516), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864898089), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864896639), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864896525), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864896520), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864896533), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864897813), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864896545), RtfDestination.TableRowFormat },
        { ResourceStrings.GetString(-1864896574), RtfDestination.TableRowFormat }, { ResourceStrings.GetString(-1864908632), RtfDestination.TableRowFormat },

        // table cell formatting properties
        { ResourceStrings.GetString(-1864897818), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864896977), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864898297), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864898264), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902999), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903015), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903031), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897469), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897354), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897351), RtfDestination.TableCellFormat },
        { ResourceStrings.GetString(-1864897364), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897377), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897407), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897293), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897307), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864901915), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864901930), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903379), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903393), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902967), RtfDestination.TableCellFormat },
        { ResourceStrings.GetString(-1864903365), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903423), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903308), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864901946), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903181), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903211), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903196), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897005), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897018), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897803), RtfDestination.TableCellFormat },
        { ResourceStrings.GetString(-1864898205), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864898296), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902919), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902935), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902951), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897321), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864897339), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864899789), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864899807), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864899809), RtfDestination.TableCellFormat },
        { ResourceStrings.GetString(-1864899828), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864899719), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864899754), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864901944), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903333), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903347), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903321), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903319), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903233), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903263), RtfDestination.TableCellFormat },
        { ResourceStrings.GetString(-1864903277), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864903293), RtfDestination.TableCellFormat }, { ResourceStrings.GetString(-1864902343), RtfDestination.TableCellFormat },

        // font format
        { ResourceStrings.GetString(-1865397095), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864898505), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902377), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864899492), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865223057), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864899520), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865222661), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865222922), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902320), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907403), RtfDestination.FontFormat },
        { ResourceStrings.GetString(-1864907417), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902329), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865399681), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865399549), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902327), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865342546), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865341867), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907410), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865397100), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902213), RtfDestination.FontFormat },
        { ResourceStrings.GetString(-1865225537), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902225), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865295404), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902251), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902247), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902261), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902158), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864902151), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864899694), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865397184), RtfDestination.FontFormat },
        { ResourceStrings.GetString(-1864902168), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907427), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907456), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907343), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907357), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907352), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907363), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865311503), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907390), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1865239627), RtfDestination.FontFormat },
        { ResourceStrings.GetString(-1864907384), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864907265), RtfDestination.FontFormat }, { ResourceStrings.GetString(-1864908710), RtfDestination.FontFormat },

        // underline style
        { ResourceStrings.GetString(-1864904571), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902895), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1865340853), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902909), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864904568), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902813), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864904451), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902903), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864904477), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864904490), RtfDestination.UnderlineStyle },
        { ResourceStrings.GetString(-1864904488), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864904503), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902852), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902869), RtfDestination.UnderlineStyle }, { ResourceStrings.GetString(-1864902786), RtfDestination.UnderlineStyle },

        // special characters
        { ResourceStrings.GetString(-1865406322), RtfDestination.SpecialCharacter }, { ResourceStrings.GetString(-1865398442), RtfDestination.SpecialCharacter }, { ResourceStrings.GetString(-1865398437), RtfDestination.SpecialCharacter }, { ResourceStrings.GetString(-1865398515), RtfDestination.SpecialCharacter }, { ResourceStrings.GetString(-1864899666), RtfDestination.SpecialCharacter }, { ResourceStrings.GetString(-1865225646), RtfDestination.SpecialCharacter },

        // text special characters
        { ResourceStrings.GetString(-1865266274), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1865266470), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1865266323), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1864897942), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1864897955), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1864897984), RtfDestination.TextSpecialCharacter }, { ResourceStrings.GetString(-1864897872), RtfDestination.TextSpecialCharacter },

        // pictures
        { ResourceStrings.GetString(-1865398761), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902636), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902650), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902648), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864907291), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902620), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864899707), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864899594), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902198), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864902593), RtfDestination.Pictures },
        { ResourceStrings.GetString(-1864899624), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864899639), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864899592), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864899608), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864907305), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864907304), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864907319), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864907718), RtfDestination.Pictures }, { ResourceStrings.GetString(-1864900038), RtfDestination.Pictures }, { ResourceStrings.GetString(-1865388718), RtfDestination.Pictures },

        // shapes
        { ResourceStrings.GetString(-1864899659), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864899773), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902181), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864899656), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900002), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900801), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902551), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902565), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902578), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902465), RtfDestination.Shapes },
        { ResourceStrings.GetString(-1864900093), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900780), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900775), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900789), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864899946), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900824), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900840), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902481), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902499), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864900746), RtfDestination.Shapes },
        { ResourceStrings.GetString(-1864900762), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902517), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902405), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902423), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902435), RtfDestination.Shapes }, { ResourceStrings.GetString(-1864902464), RtfDestination.Shapes }, { ResourceStrings.GetString(-1865006201), RtfDestination.Shapes }, { ResourceStrings.GetString(-1865326194), RtfDestination.Shapes }, { ResourceStrings.GetString(-1865324576), RtfDestination.Shapes },

        // fields
        { ResourceStrings.GetString(-1864897567), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898590), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898605), RtfDestination.Fields }, { ResourceStrings.GetString(-1864907733), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898619), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899017), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899055), RtfDestination.Fields }, { ResourceStrings.GetString(-1864897579), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898963), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898992), RtfDestination.Fields },
        { ResourceStrings.GetString(-1864899005), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898890), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898905), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898922), RtfDestination.Fields }, { ResourceStrings.GetString(-1864903888), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898938), RtfDestination.Fields }, { ResourceStrings.GetString(-1864903904), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898827), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898844), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898840), RtfDestination.Fields },
        { ResourceStrings.GetString(-1864898855), RtfDestination.Fields }, { ResourceStrings.GetString(-1864898868), RtfDestination.Fields }, { ResourceStrings.GetString(-1865268513), RtfDestination.Fields }, { ResourceStrings.GetString(-1864903920), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899280), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899296), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899312), RtfDestination.Fields }, { ResourceStrings.GetString(-1864899327), RtfDestination.Fields },

        // bookmarks
        { ResourceStrings.GetString(-1864897595), RtfDestination.Bookmarks }, { ResourceStrings.GetString(-1864897995), RtfDestination.Bookmarks },

        // footnotes
        { ResourceStrings.GetString(-1865399201), RtfDestination.Footnotes }, { ResourceStrings.GetString(-1864899148), RtfDestination.Footnotes },

        // objects
        { ResourceStrings.GetString(-1865398359), RtfDestination.Objects }, { ResourceStrings.GetString(-1864907747), RtfDestination.Objects }, { ResourceStrings.GetString(-1864907776), RtfDestination.Objects }, { ResourceStrings.GetString(-1864907662), RtfDestination.Objects }, { ResourceStrings.GetString(-1864907673), RtfDestination.Objects }, { ResourceStrings.GetString(-1865401477), RtfDestination.Objects },

        // other preserved inline
        { ResourceStrings.GetString(-1864907668), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907682), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907698), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907600), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907612), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907628), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907645), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907531), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907528), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907540), RtfDestination.PreservedInline },
        { ResourceStrings.GetString(-1864907556), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864907571), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864910020), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864910038), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864910054), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864910070), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864909958), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864909974), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864909990), RtfDestination.PreservedInline }, { ResourceStrings.GetString(-1864910006), RtfDestination.PreservedInline },
        { ResourceStrings.GetString(-1864909894), RtfDestination.PreservedInline },

        // unknown header
        { ResourceStrings.GetString(-1864909908), RtfDestination.Unknown }, { ResourceStrings.GetString(-1864909926), RtfDestination.Unknown },
    };

    /// <summary>
    /// True only for the token returned by the Advance call that came straight after a token of
    /// kind GroupStart.
    /// </summary>
    public bool IsAfterGroupStart()
    {
        return isAfterGroupStart;
    }

    /// <summary>
    /// Only Advance calls this, first to clear the flag and then, if needed, to set it.
    /// </summary>
    private void SetAfterGroupStart(bool isAfterGroupStart)
    {
        this.isAfterGroupStart = isAfterGroupStart;
    }

    /// <summary>
    /// Reports the flag that Advance sets and callers may reset through SetTokenReady.
    /// </summary>
    public bool IsTokenReady()
    {
        return isTokenReady;
    }

    /// <summary>
    /// Lets a caller mark the current token as used; the next Advance sets the flag to true again.
    /// </summary>
    public void SetTokenReady(bool isTokenReady)
    {
        this.isTokenReady = isTokenReady;
    }

    /// <summary>
    /// Before the first Advance, currentToken is null and RtfToken.blfi is returned in its place.
    /// Once Advance has run, the result is never null, because ReadToken loops until it has built a
    /// token.
    /// </summary>
    public RtfToken GetCurrentToken()
    {
        return currentToken ?? RtfToken.blfi;
    }

    /// <summary>
    /// Falls back to RtfToken.blfi until Advance has run at least twice.
    /// </summary>
    public RtfToken GetPreviousToken()
    {
        return previousToken ?? RtfToken.blfi;
    }

    /// <summary>
    /// True while the accumulator holds skipped space-only text that has not been taken or cleared.
    /// </summary>
    public bool HasPlainText()
    {
        return plainText.Length > 0;
    }

    /// <summary>
    /// Can return null when the constructor got null and SetEncoding was never called.
    /// </summary>
    public Encoding GetEncoding()
    {
        return encoding;
    }

    /// <summary>
    /// Does nothing once the encoding is fixed. Otherwise the stored encoding changes and a new
    /// reader is built over the same base stream at its current position, so the change applies
    /// from the next character. The old reader is dropped without being closed, because closing it
    /// would also close the shared stream.
    /// </summary>
    public void SetEncoding(Encoding encoding)
    {
        if (isEncodingFixed)
            return;

        this.encoding = encoding;
        // The new reader goes through GetReaderEncoding too, so a multi-byte encoding stored here
        // still decodes with the single-byte fallback.
        reader = new System.IO.BinaryReader(reader.BaseStream, GetReaderEncoding(encoding));
    }

    /// <summary>
    /// Example: a single-byte code page is returned unchanged, while UTF-8 or null falls back to
    /// code page 28591 (ISO-8859-1). That code page maps every byte 0–255 to the char with the same
    /// value, so ReadBulk can rely on one byte per char.
    /// </summary>
    private static Encoding GetReaderEncoding(Encoding encoding)
    {
        // To preserve non-ASCII characters, Encoding must have a one-to-one byte to character mapping (IsSingleByte = true).
        return (encoding != null && encoding.IsSingleByte) ? encoding : Encoding.GetEncoding(28591);
    }

    /// <summary>
    /// Reads the next token and moves the token history forward. Example for the input "{\abc x":
    /// the first call returns a group start. The second call finds that group start in
    /// previousToken, so IsAfterGroupStart is true for the control word. The third call clears the
    /// flag again.
    /// </summary>
    public RtfToken Advance()
    {
        // Reset the group start flag.
        SetAfterGroupStart(false);

        // This has to happen before ReadToken runs, because the group-start check below reads
        // previousToken.
        previousToken = currentToken;

        // The token kind is compared through __n1bf22438e12f89480c46426a(), the same accessor
        // ReadToken and IsTextContext use.
        if (previousToken != null && previousToken.__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupStart)
            SetAfterGroupStart(true);

        // At this point currentToken still holds the token before it, and ReadToken relies on that
        // to choose its separator handling and to notice a binary payload.
        currentToken = ReadToken();

        // Every successful read marks the token as ready, whatever a caller set before.
        SetTokenReady(true);

        return currentToken;
    }

    /// <summary>
    /// Returns the accumulated space-only text and empties the builder. Setting Length to zero
    /// keeps the allocated capacity for the next run.
    /// </summary>
    public string TakePlainText()
    {
        var text = plainText.ToString();
        plainText.Length = 0;

        return text;
    }

    /// <summary>
    /// Drops the accumulated text without building a string from it.
    /// </summary>
    public void ClearPlainText()
    {
        plainText.Length = 0;
    }

    /// <summary>
    /// Closing twice is harmless, because the second call finds reader null. Advance must not be
    /// called after Close, since reader is then null.
    /// </summary>
    public void Close()
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
    }

    /// <summary>
    /// Same effect as Close; there are no other resources to release.
    /// </summary>
    public void Dispose()
    {
        // Dispose managed resources.
        Close();
    }

    /// <summary>
    /// Builds exactly one token from the current position, using currentToken, the token before it,
    /// to decide how leading separators are treated.
    /// </summary>
    private RtfToken ReadToken()
    {
        // Null acts as the loop sentinel: every branch except the space-only text branch assigns
        // it and ends the loop.
        RtfToken token = null;
        // After text-like tokens, spaces are part of the text and are kept. After anything else,
        // one space is dropped as a delimiter. With keepSpaceAfterBreak set, a space that follows
        // a line break is not dropped.
        // After the binary control word, only its single space delimiter is dropped before the
        // payload.
        var charInt = (currentToken as ControlWordItem)?.__nb74fb76dc454612f909266e8() == "binary"
            ? (reader.PeekChar() == ' ' ? reader.Read() : 0)
            : SkipSeparators(!IsTextContext(currentToken), true);

        // Runs more than once only when a text run turns out to be only spaces: that text goes to
        // plainText and scanning starts again at the next delimiter.
        while (token == null)
        {
            // currentToken does not change inside the loop, so the binary check below can only
            // succeed on the first pass.
            var controlWord = currentToken as ControlWordItem;

            // After a control word named "binary", its numeric parameter gives the payload size in
            // bytes. A missing parameter gives 0 through GetValueOrDefault, so the payload is
            // empty.
            if (controlWord != null && controlWord.__nb74fb76dc454612f909266e8() == "binary")
            {
                // The payload is read as raw bytes through ReadBytes, so it is not decoded as text
                // or scanned for delimiters.
                token = new BinaryDataSource(ReadBinaryData(controlWord.__nd7ba14b287786046338da385().GetValueOrDefault()));
                break;
            }

            // charInt has only been peeked at this point. Each delimiter case consumes its
            // character before building its token. For a backslash, ReadControl consumes it,
            // because it has to look at what follows.
            switch (charInt)
            {
                // End of Stream.
                case -1:
                    // Nothing is consumed here, so every later Advance at the end of the stream
                    // returns a new EofToken.
                    token = new EofToken();
                    continue;
                // Semicolon.
                case ';':
                    reader.Read();
                    token = new RtfSemicolon();
                    continue;
                // Start of Group.
                case '{':
                    reader.Read();
                    token = new GroupStartOperation();
                    continue;
                // End of Group.
                case '}':
                    reader.Read();
                    token = new GroupEndMarker();
                    continue;
                // Control word, control symbol or a part of encoded text string.
                case '\\':
                    // May return a text token for escaped characters, a control word, a labeled
                    // destination or an escape token.
                    token = ReadControl();
                    continue;
            }

            // Text string.
            var noseparator = false;

            // Decides whether a run of text that is only spaces is still worth a token; this
            // depends on the kind of the token before it.
            if (currentToken != null)
            {
                var kind = currentToken.__n1bf22438e12f89480c46426a();
                switch (kind)
                {
                    // After a control word, the single space that delimits it was already dropped.
                    // If another space is still waiting, the text keeps that space: for "\abc  x",
                    // the first space is dropped and the text token is " x". The name "lquote" is
                    // always treated as text.
                    case RtfTokenKind.ControlWord:
                        if (((ControlWordItem)currentToken).__nb74fb76dc454612f909266e8() == "lquote" || charInt == ' ')
                            noseparator = true;
                        break;
                    // After a control symbol or a separator, any following text is kept, even when
                    // it is only spaces.
                    case RtfTokenKind.ControlSymbol:
                    case RtfTokenKind.Separator:
                        noseparator = true;
                        break;
                }
            }

            // Kept text becomes a token even when it is only spaces.
            if (noseparator)
                token = new PlainTextContent(ReadText());
            else
            {
                // For example, after a group end, the input "   {" yields "   ". That trims to
                // empty, so it is added to plainText and the next pass returns the group start.
                var text = ReadText();

                // Text that has any character other than a space becomes a token with its leading
                // spaces intact, because the trim is used only for the test.
                if (!string.IsNullOrEmpty(text.TrimStart(' ')))
                    token = new PlainTextContent(text);
                else
                {
                    plainText.Append(text);
                    // Only line breaks, tabs and nulls are skipped here; spaces were already taken
                    // up by ReadText, which stops only at a delimiter or the end of the stream.
                    charInt = SkipSeparators(false, false);
                }
            }
        }

        return token;
    }

    /// <summary>
    /// Consumes the backslash, then peeks at the next char: a letter starts a control word, and
    /// anything else is a one-character control symbol that is consumed at once.
    /// </summary>
    private RtfToken ReadControl()
    {
        reader.Read();

        var charInt = reader.PeekChar();

        if (!char.IsLetter((char)charInt))
        {
            charInt = reader.Read();

            switch (charInt)
            {
                // control symbol
                case '*':
                    // After "\*", separators and at most one space are skipped. A backslash must
                    // come next, otherwise InvalidOperationException is thrown. The control word
                    // after it is returned as a LabeledDestination instead of a ControlWordItem.
                    SkipSeparators(true, false);
                    charInt = reader.Read();
                    if (charInt != '\\')
                        throw new InvalidOperationException("ignorable destination token without '*'");
                    return ReadControlWord(RtfTokenKind.IgnorableDestination);
                // An escaped delimiter becomes a literal text token: "\{" yields the text "{".
                case ';':
                case '\\':
                case '{':
                case '}':
                    return new PlainTextContent(((char)charInt).ToString());
                // The text token holds the four-letter string "nbsp", not a single character.
                case '~':
                    return new PlainTextContent("nbsp");
                // An optional signed number is read and returned as decimal text, so "\#-12"
                // yields "-12". With no digits, the text is empty.
                case '#':
                    var value = ReadParameter();
                    return new PlainTextContent(value?.ToString("D", CultureInfo.InvariantCulture) ?? string.Empty);
                // Any other symbol becomes an RtfHexEscape with a null parameter, except the
                // apostrophe, which reads two more chars as a hex value.
                default:
                    var symbol = ((char)charInt).ToString();
                    int? parameter = null;
                    // Hexadecimal value: \'hh.
                    if (symbol == "\'")
                    {
                        // The two chars are taken whatever they are. "\'e9" gives the parameter
                        // 233, and chars that are not hex, such as "zz", give 0 through ParseHex's
                        // default.
                        buffer.Append((char)reader.Read());
                        buffer.Append((char)reader.Read());
                        parameter = ParseHex(buffer.ToString(), 0);
                        // Empties the shared buffer so the next ReadWhile starts clean.
                        buffer.Length = 0;
                    }
                    return new RtfHexEscape(symbol, parameter);
            }
        }

        // control word
        return ReadControlWord(RtfTokenKind.ControlWord);
    }

    /// <summary>
    /// Reads a run of letters as the name; separators are not skipped inside it, so any non-letter
    /// ends the name. Then an optional signed integer is read. Example: "\abc-12 " gives the name
    /// "abc" and the parameter -12, and the space is left for the next ReadToken to drop.
    /// </summary>
    private RtfToken ReadControlWord(RtfTokenKind kind)
    {
        var name = ReadWhile(c => char.IsLetter((char)c), false);

        // Names missing from the table still yield a token, tagged NotSupported.
        if (!destinations.TryGetValue(name, out var destination))
            destination = RtfDestination.NotSupported;

        var parameter = ReadParameter();

        // For "lquote", a negative parameter is shifted into the range 0–65535: -3 becomes 65533,
        // while 0 and positive values are unchanged.
        if (name == "lquote" && parameter.HasValue && parameter < 0)
            parameter += 65536;

        // The same name and parameter go into either a plain control word or a labeled
        // destination, depending on whether "\*" came before it.
        return (kind == RtfTokenKind.ControlWord)
            ? (RtfToken)new ControlWordItem(destination, name, parameter)
            : new LabeledDestination(destination, name, parameter);
    }

    /// <summary>
    /// An optional minus sign followed by decimal digits. A minus with no digits after it is still
    /// consumed, and null is returned.
    /// </summary>
    private int? ReadParameter()
    {
        var charInt = reader.PeekChar();
        var negative = (charInt == '-');

        if (negative)
        {
            reader.Read();
            charInt = reader.PeekChar();
        }

        if (char.IsDigit((char)charInt))
        {
            // A digit run larger than Int32.MaxValue makes Convert.ToInt32 throw
            // OverflowException. That includes 2147483648 after a minus sign, because the digits
            // are converted before the sign is applied.
            var value = Convert.ToInt32(ReadWhile(c => char.IsDigit((char)c), false), CultureInfo.InvariantCulture);
            return negative ? value * -1 : value;
        }

        // No digits means no parameter, which callers tell apart from an explicit 0.
        return new int?();
    }

    /// <summary>
    /// Reads up to length raw bytes in chunks of at most 81920. A length of zero or less returns an
    /// empty array. Example: 200000 bytes are read as 81920, 81920 and 36160.
    /// </summary>
    private byte[] ReadBinaryData(int length)
    {
        using (var data = new System.IO.MemoryStream())
        {
            while (length > 0)
            {
                var requested = Math.Min(length, 81920);
                var chunk = reader.ReadBytes(requested);
                data.Write(chunk, 0, chunk.Length);
                // A chunk shorter than requested means the stream ended, so the bytes gathered so
                // far are returned, possibly fewer than length.
                if (chunk.Length < requested)
                    break;
                length -= chunk.Length;
            }

            return data.ToArray();
        }
    }

    /// <summary>
    /// Decides whether the token just read counts as text, which means the next token's leading
    /// space is kept instead of dropped as a delimiter. That holds for symbols, text, separators,
    /// group ends and control words named "lquote"; it does not hold for null, other control words,
    /// group starts or any other kind.
    /// </summary>
    private static bool IsTextContext(RtfToken token)
    {
        if (token != null)
        {
            switch (token.__n1bf22438e12f89480c46426a())
            {
                case RtfTokenKind.ControlSymbol:
                case RtfTokenKind.Text:
                case RtfTokenKind.Separator:
                    return true;
                case RtfTokenKind.ControlWord:
                    if (((ControlWordItem)token).__nb74fb76dc454612f909266e8() == "lquote")
                        return true;
                    break;
                case RtfTokenKind.GroupEnd:
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Parses a hex string such as "e9" into 233, and returns defaultValue for anything that is not
    /// hex, such as "zz".
    /// </summary>
    private static int ParseHex(string hex, int defaultValue)
    {
        return int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var result)
            ? result
            : defaultValue;
    }

    /// <summary>
    /// Reads text up to the next backslash, brace, semicolon or end of stream, dropping line
    /// breaks, tabs and nulls along the way but keeping spaces.
    /// </summary>
    private string ReadText()
    {
        return ReadWhile(c => c != '\\' && c != '}' && c != '{' && c != ';' && c != -1, true);
    }

    /// <summary>
    /// Consumes chars while condition holds for the peeked value. The condition takes an int, so -1
    /// at the end of the stream can be tested. The result is returned and the shared buffer
    /// emptied.
    /// </summary>
    private string ReadWhile(Func<int, bool> condition, bool applySeparation)
    {
        var charInt = reader.PeekChar();

        while (condition(charInt))
        {
            charInt = reader.Read();
            buffer.Append((char)charInt);
            // With separation on, line breaks, tabs and nulls after each char are consumed without
            // being added, so "a\r\nb" is read as "ab".
            if (applySeparation)
                SkipSeparators(false, false);

            // Once more than 1000 chars have been gathered, ReadBulk tries to take whole blocks,
            // and this loop then carries on from wherever it stopped.
            if (buffer.Length > 1000)
                ReadBulk(condition);

            charInt = reader.PeekChar();
        }

        var str = buffer.ToString();
        buffer.Length = 0;
        return str;
    }

    /// <summary>
    /// Speeds up long runs by reading blocks of 1000 chars and keeping a block only if every char
    /// passes condition. Otherwise the stream is rewound to the start of the block and the
    /// char-by-char loop in ReadWhile takes over. A stream that cannot seek is left as it is.
    /// </summary>
    private void ReadBulk(Func<int, bool> condition)
    {
        if (!reader.BaseStream.CanSeek)
            return;

        while (reader.BaseStream.Position != reader.BaseStream.Length)
        {
            var oldIndex = reader.BaseStream.Position;
            // With the single-byte reader encoding, 1000 chars take exactly 1000 bytes, so
            // restoring the saved Position below puts the stream back at the first char of the
            // block. At the end of the stream fewer chars come back.
            var chars = reader.ReadChars(1000);

            if (!chars.All(c => condition(c)))
            {
                reader.BaseStream.Position = oldIndex;
                break;
            }

            // Line breaks, tabs and nulls are filtered out, matching what ReadWhile does with
            // separation on, while spaces are kept. This filter applies even when the caller asked
            // for no separation.
            buffer.Append(chars.Where(c => !IsSeparator(c, false, false, false, false)).ToArray());
        }
    }

    /// <summary>
    /// Consumes separator chars and returns the next char without consuming it. Line breaks, tabs
    /// and nulls are always consumed. A space is consumed only when skipSpace is set, at most once,
    /// and not after a break when keepSpaceAfterBreak is set. Example with both flags set: for "
    /// \r\n x", the space and the break are dropped and the second space is returned. For "\r\n x",
    /// the space is returned.
    /// </summary>
    private int SkipSeparators(bool skipSpace, bool keepSpaceAfterBreak)
    {
        var spaceSkipped = false;
        var breakSkipped = false;

        var charInt = reader.PeekChar();
        while (IsSeparator(charInt, skipSpace, keepSpaceAfterBreak, spaceSkipped, breakSkipped))
        {
            // With skipSpace off, a space never gets this far, so the else branch is reached only
            // by breaks, tabs and nulls, and any of them counts as a break.
            if (skipSpace && charInt == ' ')
                spaceSkipped = true;
            else
                breakSkipped = true;

            reader.Read();
            charInt = reader.PeekChar();
        }
        return charInt;
    }

    // HandleRtfSeparation.
    private static bool IsSeparator(int charInt, bool skipSpace, bool keepSpaceAfterBreak, bool spaceSkipped, bool breakSkipped)
    {
        // Carriage return, line feed, tab and null are always separators. A space counts only if
        // spaces are being skipped, none has been skipped yet, and no break came first when
        // keepSpaceAfterBreak is set.
        return charInt == '\r' || charInt == '\n' || charInt == '\t' || charInt == '\0'
            || (charInt == ' ' && skipSpace && !spaceSkipped && !(keepSpaceAfterBreak && breakSkipped));
    }
}
