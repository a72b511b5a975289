using System.ComponentModel;
using GemBox.Xml;

/// <summary>
/// Defines the types of shapes.
/// </summary>
internal enum ShapeType
{
    /// <summary>
    /// None holds value 0, which default(ShapeType) and any unassigned field of this type also
    /// hold; it is the only member whose XEnum token is empty.
    /// </summary>
    [Description("None")]
    [XEnum("")]
    None,

    /// <summary>
    /// Line has the same description as StraightConnector further down, so a description does not
    /// identify a single member, although the tokens line and straightConnector1 stay distinct.
    /// </summary>
    [Description("Straight Connector")]
    [XEnum("line")]
    Line,

    /// <summary>
    /// The token carries the suffix 3 while the description does not; the siblings with suffixes 2,
    /// 4 and 5 are declared near the end as ElbowConnector2, ElbowConnector4 and ElbowConnector5,
    /// and are described as Bent Connector rather than Elbow Connector.
    /// </summary>
    [Description("Elbow Connector")]
    [XEnum("bentConnector3")]
    ElbowConnector,

    /// <summary>
    /// This member follows the same pattern as ElbowConnector: it maps to curvedConnector3, while
    /// CurvedConnector2, CurvedConnector4 and CurvedConnector5 come much later, so a connector
    /// family does not occupy a contiguous range of values.
    /// </summary>
    [Description("Curved Connector")]
    [XEnum("curvedConnector3")]
    CurvedConnector,

    /// <summary>
    /// Rectangle is value 4, counted from None at 0, and its token is the shortened rect rather
    /// than the member name in lower case.
    /// </summary>
    [Description("Rectangle")]
    [XEnum("rect")]
    Rectangle,

    [Description("Rounded Rectangle")]
    [XEnum("roundRect")]
    RoundedRectangle,

    /// <summary>
    /// The digit in the snip and round tokens matches the corner wording of the description: 1 goes
    /// with Single Corner, and 2 goes with Same Side or Diagonal.
    /// </summary>
    [Description("Snip Single Corner Rectangle")]
    [XEnum("snip1Rect")]
    SnipSingleCornerRectangle,

    [Description("Snip Same Side Corner Rectangle")]
    [XEnum("snip2SameRect")]
    SnipSameSideCornerRectangle,

    [Description("Snip Diagonal Corner Rectangle")]
    [XEnum("snip2DiagRect")]
    SnipDiagonalCornerRectangle,

    /// <summary>
    /// This member's token, snipRoundRect, has no digit, unlike the tokens of its neighbours.
    /// </summary>
    [Description("Snip and Round Single Corner Rectangle")]
    [XEnum("snipRoundRect")]
    SnipAndRoundSingleCornerRectangle,

    [Description("Round Single Corner Rectangle")]
    [XEnum("round1Rect")]
    RoundSingleCornerRectangle,

    [Description("Round Same Side Corner Rectangle")]
    [XEnum("round2SameRect")]
    RoundSameSideCornerRectangle,

    [Description("Round Diagonal Corner Rectangle")]
    [XEnum("round2DiagRect")]
    RoundDiagonalCornerRectangle,

    /// <summary>
    /// Oval is value 13 and maps to the token ellipse, so looking up a token by member name would
    /// fail here.
    /// </summary>
    [Description("Oval")]
    [XEnum("ellipse")]
    Oval,

    [Description("Isosceles Triangle")]
    [XEnum("triangle")]
    IsoscelesTriangle,

    /// <summary>
    /// RightTriangle's token is shortened to rtTriangle.
    /// </summary>
    [Description("Right Triangle")]
    [XEnum("rtTriangle")]
    RightTriangle,

    [Description("Parallelogram")]
    [XEnum("parallelogram")]
    Parallelogram,

    [Description("Trapezoid")]
    [XEnum("trapezoid")]
    Trapezoid,

    [Description("Diamond")]
    [XEnum("diamond")]
    Diamond,

    /// <summary>
    /// RegularPentagon takes the token pentagon, while the member named Pentagon further down maps
    /// to homePlate, so matching by name would pair the wrong members.
    /// </summary>
    [Description("Regular Pentagon")]
    [XEnum("pentagon")]
    RegularPentagon,

    [Description("Hexagon")]
    [XEnum("hexagon")]
    Hexagon,

    [Description("Heptagon")]
    [XEnum("heptagon")]
    Heptagon,

    [Description("Octagon")]
    [XEnum("octagon")]
    Octagon,

    [Description("Decagon")]
    [XEnum("decagon")]
    Decagon,

    [Description("Dodecagon")]
    [XEnum("dodecagon")]
    Dodecagon,

    [Description("Pie")]
    [XEnum("pie")]
    Pie,

    [Description("Chord")]
    [XEnum("chord")]
    Chord,

    [Description("Teardrop")]
    [XEnum("teardrop")]
    Teardrop,

    [Description("Frame")]
    [XEnum("frame")]
    Frame,

    [Description("Half Frame")]
    [XEnum("halfFrame")]
    HalfFrame,

    /// <summary>
    /// LShape maps to corner, and its description spells the name L-Shape, with a hyphen that the
    /// member name cannot contain.
    /// </summary>
    [Description("L-Shape")]
    [XEnum("corner")]
    LShape,

    [Description("Diagonal Stripe")]
    [XEnum("diagStripe")]
    DiagonalStripe,

    /// <summary>
    /// Cross takes the token plus, while the member Plus uses mathPlus, so here too a member name
    /// points at another member's token.
    /// </summary>
    [Description("Cross")]
    [XEnum("plus")]
    Cross,

    [Description("Plaque")]
    [XEnum("plaque")]
    Plaque,

    [Description("Can")]
    [XEnum("can")]
    Can,

    [Description("Cube")]
    [XEnum("cube")]
    Cube,

    [Description("Bevel")]
    [XEnum("bevel")]
    Bevel,

    [Description("Donut")]
    [XEnum("donut")]
    Donut,

    /// <summary>
    /// The description contains escaped quotes, so its text puts the word No inside double quotes;
    /// the token is noSmoking.
    /// </summary>
    [Description("\"No\" Symbol")]
    [XEnum("noSmoking")]
    NoSymbol,

    [Description("Block Arc")]
    [XEnum("blockArc")]
    BlockArc,

    [Description("Folded Corner")]
    [XEnum("foldedCorner")]
    FoldedCorner,

    [Description("Smiley Face")]
    [XEnum("smileyFace")]
    SmileyFace,

    [Description("Heart")]
    [XEnum("heart")]
    Heart,

    [Description("Lightning Bolt")]
    [XEnum("lightningBolt")]
    LightningBolt,

    [Description("Sun")]
    [XEnum("sun")]
    Sun,

    [Description("Moon")]
    [XEnum("moon")]
    Moon,

    [Description("Cloud")]
    [XEnum("cloud")]
    Cloud,

    [Description("Arc")]
    [XEnum("arc")]
    Arc,

    /// <summary>
    /// DoubleBracket and DoubleBrace map to the pair tokens bracketPair and bracePair, and the
    /// single left and right forms follow as separate members.
    /// </summary>
    [Description("Double Bracket")]
    [XEnum("bracketPair")]
    DoubleBracket,

    [Description("Double Brace")]
    [XEnum("bracePair")]
    DoubleBrace,

    [Description("Left Bracket")]
    [XEnum("leftBracket")]
    LeftBracket,

    [Description("Right Bracket")]
    [XEnum("rightBracket")]
    RightBracket,

    [Description("Left Brace")]
    [XEnum("leftBrace")]
    LeftBrace,

    [Description("Right Brace")]
    [XEnum("rightBrace")]
    RightBrace,

    /// <summary>
    /// Arrow tokens from here to NotchedRightArrow are the member name with its first letter
    /// lowered, except for UTurnArrow.
    /// </summary>
    [Description("Right Arrow")]
    [XEnum("rightArrow")]
    RightArrow,

    [Description("Left Arrow")]
    [XEnum("leftArrow")]
    LeftArrow,

    [Description("Up Arrow")]
    [XEnum("upArrow")]
    UpArrow,

    [Description("Down Arrow")]
    [XEnum("downArrow")]
    DownArrow,

    [Description("Left-Right Arrow")]
    [XEnum("leftRightArrow")]
    LeftRightArrow,

    [Description("Up-Down Arrow")]
    [XEnum("upDownArrow")]
    UpDownArrow,

    [Description("Quad Arrow")]
    [XEnum("quadArrow")]
    QuadArrow,

    [Description("Left-Right-Up Arrow")]
    [XEnum("leftRightUpArrow")]
    LeftRightUpArrow,

    [Description("Bent Arrow")]
    [XEnum("bentArrow")]
    BentArrow,

    /// <summary>
    /// UTurnArrow lowers both leading capitals, so its token is uturnArrow rather than uTurnArrow.
    /// </summary>
    [Description("U-Turn Arrow")]
    [XEnum("uturnArrow")]
    UTurnArrow,

    [Description("Left-Up Arrow")]
    [XEnum("leftUpArrow")]
    LeftUpArrow,

    [Description("Bent-Up Arrow")]
    [XEnum("bentUpArrow")]
    BentUpArrow,

    [Description("Curved Right Arrow")]
    [XEnum("curvedRightArrow")]
    CurvedRightArrow,

    [Description("Curved Left Arrow")]
    [XEnum("curvedLeftArrow")]
    CurvedLeftArrow,

    [Description("Curved Up Arrow")]
    [XEnum("curvedUpArrow")]
    CurvedUpArrow,

    [Description("Curved Down Arrow")]
    [XEnum("curvedDownArrow")]
    CurvedDownArrow,

    [Description("Striped Right Arrow")]
    [XEnum("stripedRightArrow")]
    StripedRightArrow,

    [Description("Notched Right Arrow")]
    [XEnum("notchedRightArrow")]
    NotchedRightArrow,

    /// <summary>
    /// Pentagon maps to homePlate, not pentagon, which belongs to RegularPentagon.
    /// </summary>
    [Description("Pentagon")]
    [XEnum("homePlate")]
    Pentagon,

    [Description("Chevron")]
    [XEnum("chevron")]
    Chevron,

    /// <summary>
    /// The arrow callouts from here to QuadArrowCallout use the member name as the token;
    /// UpDownArrowCallout belongs to the same family but is declared near the end.
    /// </summary>
    [Description("Right Arrow Callout")]
    [XEnum("rightArrowCallout")]
    RightArrowCallout,

    [Description("Down Arrow Callout")]
    [XEnum("downArrowCallout")]
    DownArrowCallout,

    [Description("Left Arrow Callout")]
    [XEnum("leftArrowCallout")]
    LeftArrowCallout,

    [Description("Up Arrow Callout")]
    [XEnum("upArrowCallout")]
    UpArrowCallout,

    [Description("Left-Right Arrow Callout")]
    [XEnum("leftRightArrowCallout")]
    LeftRightArrowCallout,

    [Description("Quad Arrow Callout")]
    [XEnum("quadArrowCallout")]
    QuadArrowCallout,

    /// <summary>
    /// CircularArrow is declared apart from LeftCircularArrow and LeftRightCircularArrow, which
    /// come near the end.
    /// </summary>
    [Description("Circular Arrow")]
    [XEnum("circularArrow")]
    CircularArrow,

    /// <summary>
    /// The math members prefix their tokens with math, and Division maps to mathDivide rather than
    /// to a form of its own name.
    /// </summary>
    [Description("Plus")]
    [XEnum("mathPlus")]
    Plus,

    [Description("Minus")]
    [XEnum("mathMinus")]
    Minus,

    [Description("Multiply")]
    [XEnum("mathMultiply")]
    Multiply,

    [Description("Division")]
    [XEnum("mathDivide")]
    Division,

    [Description("Equal")]
    [XEnum("mathEqual")]
    Equal,

    [Description("Not Equal")]
    [XEnum("mathNotEqual")]
    NotEqual,

    /// <summary>
    /// Flowchart descriptions start with Flowchart: and the tokens start with flowChart, with a
    /// capital C that the member names lack.
    /// </summary>
    [Description("Flowchart: Process")]
    [XEnum("flowChartProcess")]
    FlowchartProcess,

    [Description("Flowchart: Alternate Process")]
    [XEnum("flowChartAlternateProcess")]
    FlowchartAlternateProcess,

    [Description("Flowchart: Decision")]
    [XEnum("flowChartDecision")]
    FlowchartDecision,

    /// <summary>
    /// FlowchartData maps to flowChartInputOutput, so the member name and the token name different
    /// things here.
    /// </summary>
    [Description("Flowchart: Data")]
    [XEnum("flowChartInputOutput")]
    FlowchartData,
    [Description("Flowchart: Predefined Process")]
    [XEnum("flowChartPredefinedProcess")]
    FlowchartPredefinedProcess,

    [Description("Flowchart: Internal Storage")]
    [XEnum("flowChartInternalStorage")]
    FlowchartInternalStorage,

    [Description("Flowchart: Document")]
    [XEnum("flowChartDocument")]
    FlowchartDocument,

    [Description("Flowchart: Multidocument")]
    [XEnum("flowChartMultidocument")]
    FlowchartMultidocument,

    [Description("Flowchart: Terminator")]
    [XEnum("flowChartTerminator")]
    FlowchartTerminator,

    [Description("Flowchart: Preparation")]
    [XEnum("flowChartPreparation")]
    FlowchartPreparation,

    [Description("Flowchart: Manual Input")]
    [XEnum("flowChartManualInput")]
    FlowchartManualInput,

    [Description("Flowchart: Manual Operation")]
    [XEnum("flowChartManualOperation")]
    FlowchartManualOperation,

    [Description("Flowchart: Connector")]
    [XEnum("flowChartConnector")]
    FlowchartConnector,

    /// <summary>
    /// The token writes Offpage with a lower-case p while the member writes OffPage, so a
    /// case-sensitive comparison of the two fails.
    /// </summary>
    [Description("Flowchart: Off-page Connector")]
    [XEnum("flowChartOffpageConnector")]
    FlowchartOffPageConnector,

    /// <summary>
    /// FlowchartCard maps to flowChartPunchedCard.
    /// </summary>
    [Description("Flowchart: Card")]
    [XEnum("flowChartPunchedCard")]
    FlowchartCard,

    [Description("Flowchart: Punched Tape")]
    [XEnum("flowChartPunchedTape")]
    FlowchartPunchedTape,

    [Description("Flowchart: Summing Junction")]
    [XEnum("flowChartSummingJunction")]
    FlowchartSummingJunction,

    [Description("Flowchart: Or")]
    [XEnum("flowChartOr")]
    FlowchartOr,

    [Description("Flowchart: Collate")]
    [XEnum("flowChartCollate")]
    FlowchartCollate,

    [Description("Flowchart: Sort")]
    [XEnum("flowChartSort")]
    FlowchartSort,

    [Description("Flowchart: Extract")]
    [XEnum("flowChartExtract")]
    FlowchartExtract,

    [Description("Flowchart: Merge")]
    [XEnum("flowChartMerge")]
    FlowchartMerge,

    /// <summary>
    /// Three storage members have tokens unrelated to their names: StoredData maps to
    /// flowChartOnlineStorage, SequentialAccessStorage to flowChartMagneticTape and
    /// DirectAccessStorage to flowChartMagneticDrum.
    /// </summary>
    [Description("Flowchart: Stored Data")]
    [XEnum("flowChartOnlineStorage")]
    FlowchartStoredData,

    [Description("Flowchart: Delay")]
    [XEnum("flowChartDelay")]
    FlowchartDelay,

    [Description("Flowchart: Sequential Access Storage")]
    [XEnum("flowChartMagneticTape")]
    FlowchartSequentialAccessStorage,

    [Description("Flowchart: Magnetic Disk")]
    [XEnum("flowChartMagneticDisk")]
    FlowchartMagneticDisk,

    [Description("Flowchart: Direct Access Storage")]
    [XEnum("flowChartMagneticDrum")]
    FlowchartDirectAccessStorage,

    [Description("Flowchart: Display")]
    [XEnum("flowChartDisplay")]
    FlowchartDisplay,

    /// <summary>
    /// The explosion members map to irregularSeal1 and irregularSeal2, keeping only the digit from
    /// the member name.
    /// </summary>
    [Description("Explosion 1")]
    [XEnum("irregularSeal1")]
    Explosion1,

    [Description("Explosion 2")]
    [XEnum("irregularSeal2")]
    Explosion2,

    /// <summary>
    /// Star members put the point count between Star and Point, while the tokens are star followed
    /// by the count; the counts run 4 to 8, then jump to 10, 12, 16, 24 and 32.
    /// </summary>
    [Description("4-Point Star")]
    [XEnum("star4")]
    Star4Point,

    [Description("5-Point Star")]
    [XEnum("star5")]
    Star5Point,

    [Description("6-Point Star")]
    [XEnum("star6")]
    Star6Point,

    [Description("7-Point Star")]
    [XEnum("star7")]
    Star7Point,

    [Description("8-Point Star")]
    [XEnum("star8")]
    Star8Point,

    [Description("10-Point Star")]
    [XEnum("star10")]
    Star10Point,

    [Description("12-Point Star")]
    [XEnum("star12")]
    Star12Point,

    [Description("16-Point Star")]
    [XEnum("star16")]
    Star16Point,

    [Description("24-Point Star")]
    [XEnum("star24")]
    Star24Point,

    [Description("32-Point Star")]
    [XEnum("star32")]
    Star32Point,

    /// <summary>
    /// In the ribbon tokens the suffix 2 marks the up form: UpRibbon is ribbon2 and DownRibbon is
    /// plain ribbon, and the curved pair follows the same rule with ellipseRibbon2 and
    /// ellipseRibbon.
    /// </summary>
    [Description("Up Ribbon")]
    [XEnum("ribbon2")]
    UpRibbon,

    [Description("Down Ribbon")]
    [XEnum("ribbon")]
    DownRibbon,

    [Description("Curved Up Ribbon")]
    [XEnum("ellipseRibbon2")]
    CurvedUpRibbon,

    [Description("Curved Down Ribbon")]
    [XEnum("ellipseRibbon")]
    CurvedDownRibbon,

    [Description("Vertical Scroll")]
    [XEnum("verticalScroll")]
    VerticalScroll,

    [Description("Horizontal Scroll")]
    [XEnum("horizontalScroll")]
    HorizontalScroll,

    [Description("Wave")]
    [XEnum("wave")]
    Wave,

    [Description("Double Wave")]
    [XEnum("doubleWave")]
    DoubleWave,

    /// <summary>
    /// The first three callouts here take a wedge prefix in their tokens, which CloudCallout does
    /// not.
    /// </summary>
    [Description("Rectangular Callout")]
    [XEnum("wedgeRectCallout")]
    RectangularCallout,

    [Description("Rounded Rectangular Callout")]
    [XEnum("wedgeRoundRectCallout")]
    RoundedRectangularCallout,

    [Description("Oval Callout")]
    [XEnum("wedgeEllipseCallout")]
    OvalCallout,

    [Description("Cloud Callout")]
    [XEnum("cloudCallout")]
    CloudCallout,

    /// <summary>
    /// Line callouts come in four variants numbered 1 to 3, and the token prefix alone tells them
    /// apart: borderCallout, accentCallout, callout and accentBorderCallout.
    /// </summary>
    [Description("Line Callout 1")]
    [XEnum("borderCallout1")]
    LineCallout1,

    [Description("Line Callout 2")]
    [XEnum("borderCallout2")]
    LineCallout2,

    [Description("Line Callout 3")]
    [XEnum("borderCallout3")]
    LineCallout3,

    [Description("Line Callout 1 (Accent Bar)")]
    [XEnum("accentCallout1")]
    LineCallout1AccentBar,

    [Description("Line Callout 2 (Accent Bar)")]
    [XEnum("accentCallout2")]
    LineCallout2AccentBar,

    [Description("Line Callout 3 (Accent Bar)")]
    [XEnum("accentCallout3")]
    LineCallout3AccentBar,

    /// <summary>
    /// The NoBorder variants use the bare callout prefix, the shortest of the four.
    /// </summary>
    [Description("Line Callout 1 (No Border)")]
    [XEnum("callout1")]
    LineCallout1NoBorder,

    [Description("Line Callout 2 (No Border)")]
    [XEnum("callout2")]
    LineCallout2NoBorder,

    [Description("Line Callout 3 (No Border)")]
    [XEnum("callout3")]
    LineCallout3NoBorder,

    [Description("Line Callout 1 (Border and Accent Bar)")]
    [XEnum("accentBorderCallout1")]
    LineCallout1BorderAndAccentBar,

    [Description("Line Callout 2 (Border and Accent Bar)")]
    [XEnum("accentBorderCallout2")]
    LineCallout2BorderAndAccentBar,

    [Description("Line Callout 3 (Border and Accent Bar)")]
    [XEnum("accentBorderCallout3")]
    LineCallout3BorderAndAccentBar,

    /// <summary>
    /// Action button tokens mostly join the description words, but drop Or, so BackOrPrevious
    /// becomes actionButtonBackPrevious.
    /// </summary>
    [Description("Action Button: Back or Previous")]
    [XEnum("actionButtonBackPrevious")]
    ActionButtonBackOrPrevious,

    [Description("Action Button: Forward or Next")]
    [XEnum("actionButtonForwardNext")]
    ActionButtonForwardOrNext,

    [Description("Action Button: Beginning")]
    [XEnum("actionButtonBeginning")]
    ActionButtonBeginning,

    [Description("Action Button: End")]
    [XEnum("actionButtonEnd")]
    ActionButtonEnd,

    [Description("Action Button: Home")]
    [XEnum("actionButtonHome")]
    ActionButtonHome,

    [Description("Action Button: Information")]
    [XEnum("actionButtonInformation")]
    ActionButtonInformation,

    [Description("Action Button: Return")]
    [XEnum("actionButtonReturn")]
    ActionButtonReturn,

    [Description("Action Button: Movie")]
    [XEnum("actionButtonMovie")]
    ActionButtonMovie,

    [Description("Action Button: Document")]
    [XEnum("actionButtonDocument")]
    ActionButtonDocument,

    [Description("Action Button: Sound")]
    [XEnum("actionButtonSound")]
    ActionButtonSound,

    [Description("Action Button: Help")]
    [XEnum("actionButtonHelp")]
    ActionButtonHelp,

    /// <summary>
    /// ActionButtonCustom maps to actionButtonBlank, not to a token containing Custom.
    /// </summary>
    [Description("Action Button: Custom")]
    [XEnum("actionButtonBlank")]
    ActionButtonCustom,

    /// <summary>
    /// Connector variants 2, 4 and 5 are declared after the action buttons, so their values do not
    /// follow those of CurvedConnector and ElbowConnector.
    /// </summary>
    [Description("Curved Connector 2")]
    [XEnum("curvedConnector2")]
    CurvedConnector2,

    [Description("Curved Connector 4")]
    [XEnum("curvedConnector4")]
    CurvedConnector4,

    [Description("Curved Connector 5")]
    [XEnum("curvedConnector5")]
    CurvedConnector5,

    /// <summary>
    /// ElbowConnector2 to ElbowConnector5 use bentConnector tokens and are described as Bent
    /// Connector, unlike ElbowConnector's description.
    /// </summary>
    [Description("Bent Connector 2")]
    [XEnum("bentConnector2")]
    ElbowConnector2,

    [Description("Bent Connector 4")]
    [XEnum("bentConnector4")]
    ElbowConnector4,

    [Description("Bent Connector 5")]
    [XEnum("bentConnector5")]
    ElbowConnector5,

    /// <summary>
    /// LineInverse shortens its token to lineInv.
    /// </summary>
    [Description("Line Inverse")]
    [XEnum("lineInv")]
    LineInverse,

    /// <summary>
    /// StraightConnector has the same description as Line, so a lookup from description to member
    /// finds two matches.
    /// </summary>
    [Description("Straight Connector")]
    [XEnum("straightConnector1")]
    StraightConnector,

    /// <summary>
    /// The chart members differ from Plus and the other math members only by the chart prefix in
    /// their tokens.
    /// </summary>
    [Description("Chart Plus")]
    [XEnum("chartPlus")]
    ChartPlus,

    [Description("Chart Star")]
    [XEnum("chartStar")]
    ChartStar,

    [Description("Chart X")]
    [XEnum("chartX")]
    ChartX,

    /// <summary>
    /// NonIsoscelesTrapezoid and PieWedge below are named after Trapezoid and Pie, but their values
    /// come from this late position.
    /// </summary>
    [Description("Corner Tabs")]
    [XEnum("cornerTabs")]
    CornerTabs,

    [Description("Funnel")]
    [XEnum("funnel")]
    Funnel,

    /// <summary>
    /// Gear6 and Gear9 carry the same digit in both the member name and the token.
    /// </summary>
    [Description("Gear 6")]
    [XEnum("gear6")]
    Gear6,

    [Description("Gear 9")]
    [XEnum("gear9")]
    Gear9,

    [Description("Non-Isosceles Trapezoid")]
    [XEnum("nonIsoscelesTrapezoid")]
    NonIsoscelesTrapezoid,

    [Description("Pie Wedge")]
    [XEnum("pieWedge")]
    PieWedge,

    [Description("Plaque Tabs")]
    [XEnum("plaqueTabs")]
    PlaqueTabs,

    [Description("Square Tabs")]
    [XEnum("squareTabs")]
    SquareTabs,

    [Description("Left Circular Arrow")]
    [XEnum("leftCircularArrow")]
    LeftCircularArrow,

    [Description("Left-Right Circular Arrow")]
    [XEnum("leftRightCircularArrow")]
    LeftRightCircularArrow,

    [Description("Swoosh Arrow")]
    [XEnum("swooshArrow")]
    SwooshArrow,

    /// <summary>
    /// UpDownArrowCallout belongs with the arrow callouts declared after RightArrowCallout, but it
    /// is declared here, so its value is not next to theirs.
    /// </summary>
    [Description("Up-Down Arrow Callout")]
    [XEnum("upDownArrowCallout")]
    UpDownArrowCallout,

    /// <summary>
    /// FlowchartOfflineStorage is the only flowchart member declared outside the flowchart block;
    /// its token writes Offline while its description writes Off-line.
    /// </summary>
    [Description("Flowchart: Off-line Storage")]
    [XEnum("flowChartOfflineStorage")]
    FlowchartOfflineStorage,

    /// <summary>
    /// LeftRightRibbon has no numbered token, unlike UpRibbon with ribbon2.
    /// </summary>
    [Description("Left-Right Ribbon")]
    [XEnum("leftRightRibbon")]
    LeftRightRibbon,

    /// <summary>
    /// Custom is declared last and so has the highest value; appending new members after it leaves
    /// every existing value unchanged.
    /// </summary>
    [Description("Custom")]
    [XEnum("custom")]
    Custom
}
