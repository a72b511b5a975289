/*
 * Enumerates preset shape geometries, tying each member to two strings. One is an XEnum token in
 * the camel-case form of DrawingML markup, such as "roundRect". The other is a
 * System.ComponentModel Description with a readable label, such as "Rounded Rectangle". Member
 * names follow the labels rather than the tokens, so a name and its token can differ widely, and
 * only the XEnum string gives the markup form. No values are assigned, so each member's integer is
 * its position: Line is 0, Rectangle 3, LeftRightRibbon 186. Inserting or moving a member shifts
 * the integer of every member after it.
 */
using System.ComponentModel;
using GemBox.Xml;

namespace GemBox.DrawingML
{
    internal enum AdjustGeometryType
    {
        /// <summary>
        /// As the first member, Line is 0 and so equals default(AdjustGeometryType): a field of
        /// this type that is never set reads as Line rather than as any empty value. Its label
        /// "Straight Connector" is the same as StraightConnector's, so the Description text alone
        /// can't tell the two apart.
        /// </summary>
        [XEnum("line"), Description("Straight Connector")]
        Line,

        /// <summary>
        /// The unsuffixed member holds the "bentConnector3" token and the label "Elbow Connector".
        /// The tokens with suffixes 2, 4 and 5 are ElbowConnector2, ElbowConnector4 and
        /// ElbowConnector5 near the end, and their labels say "Bent Connector" instead.
        /// </summary>
        [XEnum("bentConnector3"), Description("Elbow Connector")]
        ElbowConnector,

        /// <summary>
        /// Follows the same split as ElbowConnector: "curvedConnector3" sits here, while
        /// CurvedConnector2, CurvedConnector4 and CurvedConnector5 come after the action buttons
        /// with values 162, 163 and 164, so none of the suffixes matches a member's integer.
        /// </summary>
        [XEnum("curvedConnector3"), Description("Curved Connector")]
        CurvedConnector,

        /// <summary>
        /// Declared on the same line as its attributes, as several one-word members are; the layout
        /// changes nothing, and its value is 3 because it is the fourth member.
        /// </summary>
        [XEnum("rect"), Description("Rectangle")] Rectangle,

        [XEnum("roundRect"), Description("Rounded Rectangle")]
        RoundedRectangle,

        [XEnum("snip1Rect"), Description("Snip Single Corner Rectangle")]
        SnipSingleCornerRectangle,

        [XEnum("snip2SameRect"), Description("Snip Same Side Corner Rectangle")]
        SnipSameSideCornerRectangle,

        [XEnum("snip2DiagRect"), Description("Snip Diagonal Corner Rectangle")]
        SnipDiagonalCornerRectangle,

        [XEnum("snipRoundRect"), Description("Snip and Round Single Corner Rectangle")]
        SnipAndRoundSingleCornerRectangle,

        [XEnum("round1Rect"), Description("Round Single Corner Rectangle")]
        RoundSingleCornerRectangle,

        [XEnum("round2SameRect"), Description("Round Same Side Corner Rectangle")]
        RoundSameSideCornerRectangle,

        [XEnum("round2DiagRect"), Description("Round Diagonal Corner Rectangle")]
        RoundDiagonalCornerRectangle,

        /// <summary>
        /// Token "ellipse", name and label Oval: calling ToString() on this member gives "Oval", so
        /// the member name can't stand in for the token when markup is written or read.
        /// </summary>
        [XEnum("ellipse"), Description("Oval")]
        Oval,

        [XEnum("triangle"), Description("Isosceles Triangle")]
        IsoscelesTriangle,

        [XEnum("rtTriangle"), Description("Right Triangle")]
        RightTriangle,

        [XEnum("parallelogram"), Description("Parallelogram")]
        Parallelogram,

        [XEnum("trapezoid"), Description("Trapezoid")]
        Trapezoid,

        [XEnum("diamond"), Description("Diamond")]
        Diamond,

        /// <summary>
        /// The "pentagon" token belongs here, not to the member named Pentagon further down, which
        /// carries "homePlate"; matching a token against member names would pick the wrong shape.
        /// </summary>
        [XEnum("pentagon"), Description("Regular Pentagon")]
        RegularPentagon,

        [XEnum("hexagon"), Description("Hexagon")]
        Hexagon,

        [XEnum("heptagon"), Description("Heptagon")]
        Heptagon,

        [XEnum("octagon"), Description("Octagon")]
        Octagon,

        [XEnum("decagon"), Description("Decagon")]
        Decagon,

        [XEnum("dodecagon"), Description("Dodecagon")]
        Dodecagon,

        [XEnum("pie"), Description("Pie")] Pie,

        [XEnum("chord"), Description("Chord")]
        Chord,

        [XEnum("teardrop"), Description("Teardrop")]
        Teardrop,

        [XEnum("frame"), Description("Frame")] Frame,

        [XEnum("halfFrame"), Description("Half Frame")]
        HalfFrame,

        /// <summary>
        /// Token "corner", while the member and its label say L-Shape.
        /// </summary>
        [XEnum("corner"), Description("L-Shape")]
        LShape,

        [XEnum("diagStripe"), Description("Diagonal Stripe")]
        DiagonalStripe,

        /// <summary>
        /// Token "plus" maps to Cross, while the member named Plus carries "mathPlus"; the two are
        /// distinct members with values 31 and 80.
        /// </summary>
        [XEnum("plus"), Description("Cross")] Cross,

        [XEnum("plaque"), Description("Plaque")]
        Plaque,

        [XEnum("can"), Description("Can")] Can,

        [XEnum("cube"), Description("Cube")] Cube,

        [XEnum("bevel"), Description("Bevel")]
        Bevel,

        [XEnum("donut"), Description("Donut")]
        Donut,

        /// <summary>
        /// The label holds literal double quotes, escaped as \" in the C# string, so it reads "No"
        /// Symbol; the token is "noSmoking".
        /// </summary>
        [XEnum("noSmoking"), Description("\"No\" Symbol")]
        NoSymbol,

        [XEnum("blockArc"), Description("Block Arc")]
        BlockArc,

        [XEnum("foldedCorner"), Description("Folded Corner")]
        FoldedCorner,

        [XEnum("smileyFace"), Description("Smiley Face")]
        SmileyFace,

        [XEnum("heart"), Description("Heart")] Heart,

        [XEnum("lightningBolt"), Description("Lightning Bolt")]
        LightningBolt,

        [XEnum("sun"), Description("Sun")] Sun,

        [XEnum("moon"), Description("Moon")] Moon,

        [XEnum("cloud"), Description("Cloud")] Cloud,

        [XEnum("arc"), Description("Arc")] Arc,

        [XEnum("bracketPair"), Description("Double Bracket")]
        DoubleBracket,

        [XEnum("bracePair"), Description("Double Brace")]
        DoubleBrace,

        [XEnum("leftBracket"), Description("Left Bracket")]
        LeftBracket,

        [XEnum("rightBracket"), Description("Right Bracket")]
        RightBracket,

        [XEnum("leftBrace"), Description("Left Brace")]
        LeftBrace,

        [XEnum("rightBrace"), Description("Right Brace")]
        RightBrace,

        [XEnum("rightArrow"), Description("Right Arrow")]
        RightArrow,

        [XEnum("leftArrow"), Description("Left Arrow")]
        LeftArrow,

        [XEnum("upArrow"), Description("Up Arrow")]
        UpArrow,

        [XEnum("downArrow"), Description("Down Arrow")]
        DownArrow,

        [XEnum("leftRightArrow"), Description("Left-Right Arrow")]
        LeftRightArrow,

        [XEnum("upDownArrow"), Description("Up-Down Arrow")]
        UpDownArrow,

        [XEnum("quadArrow"), Description("Quad Arrow")]
        QuadArrow,

        [XEnum("leftRightUpArrow"), Description("Left-Right-Up Arrow")]
        LeftRightUpArrow,

        [XEnum("bentArrow"), Description("Bent Arrow")]
        BentArrow,

        [XEnum("uturnArrow"), Description("U-Turn Arrow")]
        UTurnArrow,

        [XEnum("leftUpArrow"), Description("Left-Up Arrow")]
        LeftUpArrow,

        [XEnum("bentUpArrow"), Description("Bent-Up Arrow")]
        BentUpArrow,

        [XEnum("curvedRightArrow"), Description("Curved Right Arrow")]
        CurvedRightArrow,

        [XEnum("curvedLeftArrow"), Description("Curved Left Arrow")]
        CurvedLeftArrow,

        [XEnum("curvedUpArrow"), Description("Curved Up Arrow")]
        CurvedUpArrow,

        [XEnum("curvedDownArrow"), Description("Curved Down Arrow")]
        CurvedDownArrow,

        [XEnum("stripedRightArrow"), Description("Striped Right Arrow")]
        StripedRightArrow,

        [XEnum("notchedRightArrow"), Description("Notched Right Arrow")]
        NotchedRightArrow,

        /// <summary>
        /// Named and labelled Pentagon yet tied to "homePlate", while "pentagon" belongs to
        /// RegularPentagon at value 18; this member is 71.
        /// </summary>
        [XEnum("homePlate"), Description("Pentagon")]
        Pentagon,

        [XEnum("chevron"), Description("Chevron")]
        Chevron,

        [XEnum("rightArrowCallout"), Description("Right Arrow Callout")]
        RightArrowCallout,

        [XEnum("downArrowCallout"), Description("Down Arrow Callout")]
        DownArrowCallout,

        [XEnum("leftArrowCallout"), Description("Left Arrow Callout")]
        LeftArrowCallout,

        [XEnum("upArrowCallout"), Description("Up Arrow Callout")]
        UpArrowCallout,

        [XEnum("leftRightArrowCallout"), Description("Left-Right Arrow Callout")]
        LeftRightArrowCallout,

        [XEnum("quadArrowCallout"), Description("Quad Arrow Callout")]
        QuadArrowCallout,

        [XEnum("circularArrow"), Description("Circular Arrow")]
        CircularArrow,

        /// <summary>
        /// The math shapes drop the "math" prefix of their tokens, so Plus here is "mathPlus" and
        /// Division is "mathDivide". Don't confuse this member with Cross, which owns the bare
        /// "plus".
        /// </summary>
        [XEnum("mathPlus"), Description("Plus")]
        Plus,

        [XEnum("mathMinus"), Description("Minus")]
        Minus,

        [XEnum("mathMultiply"), Description("Multiply")]
        Multiply,

        [XEnum("mathDivide"), Description("Division")]
        Division,

        [XEnum("mathEqual"), Description("Equal")]
        Equal,

        [XEnum("mathNotEqual"), Description("Not Equal")]
        NotEqual,

        [XEnum("flowChartProcess"), Description("Flowchart: Process")]
        FlowchartProcess,

        [XEnum("flowChartAlternateProcess"), Description("Flowchart: Alternate Process")]
        FlowchartAlternateProcess,

        [XEnum("flowChartDecision"), Description("Flowchart: Decision")]
        FlowchartDecision,

        /// <summary>
        /// One of several flowchart members named after their label instead of their token:
        /// "flowChartInputOutput" becomes FlowchartData, and likewise "flowChartPunchedCard" is
        /// FlowchartCard and "flowChartOnlineStorage" is FlowchartStoredData.
        /// </summary>
        [XEnum("flowChartInputOutput"), Description("Flowchart: Data")]
        FlowchartData,

        [XEnum("flowChartPredefinedProcess"), Description("Flowchart: Predefined Process")]
        FlowchartPredefinedProcess,

        [XEnum("flowChartInternalStorage"), Description("Flowchart: Internal Storage")]
        FlowchartInternalStorage,

        [XEnum("flowChartDocument"), Description("Flowchart: Document")]
        FlowchartDocument,

        [XEnum("flowChartMultidocument"), Description("Flowchart: Multidocument")]
        FlowchartMultidocument,

        [XEnum("flowChartTerminator"), Description("Flowchart: Terminator")]
        FlowchartTerminator,

        [XEnum("flowChartPreparation"), Description("Flowchart: Preparation")]
        FlowchartPreparation,

        [XEnum("flowChartManualInput"), Description("Flowchart: Manual Input")]
        FlowchartManualInput,

        [XEnum("flowChartManualOperation"), Description("Flowchart: Manual Operation")]
        FlowchartManualOperation,

        [XEnum("flowChartConnector"), Description("Flowchart: Connector")]
        FlowchartConnector,

        [XEnum("flowChartOffpageConnector"), Description("Flowchart: Off-page Connector")]
        FlowchartOffPageConnector,

        [XEnum("flowChartPunchedCard"), Description("Flowchart: Card")]
        FlowchartCard,

        [XEnum("flowChartPunchedTape"), Description("Flowchart: Punched Tape")]
        FlowchartPunchedTape,

        [XEnum("flowChartSummingJunction"), Description("Flowchart: Summing Junction")]
        FlowchartSummingJunction,

        [XEnum("flowChartOr"), Description("Flowchart: Or")]
        FlowchartOr,

        [XEnum("flowChartCollate"), Description("Flowchart: Collate")]
        FlowchartCollate,

        [XEnum("flowChartSort"), Description("Flowchart: Sort")]
        FlowchartSort,

        [XEnum("flowChartExtract"), Description("Flowchart: Extract")]
        FlowchartExtract,

        [XEnum("flowChartMerge"), Description("Flowchart: Merge")]
        FlowchartMerge,

        [XEnum("flowChartOnlineStorage"), Description("Flowchart: Stored Data")]
        FlowchartStoredData,

        [XEnum("flowChartDelay"), Description("Flowchart: Delay")]
        FlowchartDelay,

        /// <summary>
        /// Token "flowChartMagneticTape" but named for its label; "flowChartMagneticDrum" likewise
        /// becomes FlowchartDirectAccessStorage, whereas "flowChartMagneticDisk" between them keeps
        /// a name that follows its token.
        /// </summary>
        [XEnum("flowChartMagneticTape"), Description("Flowchart: Sequential Access Storage")]
        FlowchartSequentialAccessStorage,

        [XEnum("flowChartMagneticDisk"), Description("Flowchart: Magnetic Disk")]
        FlowchartMagneticDisk,

        [XEnum("flowChartMagneticDrum"), Description("Flowchart: Direct Access Storage")]
        FlowchartDirectAccessStorage,

        [XEnum("flowChartDisplay"), Description("Flowchart: Display")]
        FlowchartDisplay,

        /// <summary>
        /// The "irregularSeal" tokens are named Explosion1 and Explosion2 after their labels; the
        /// digit in each token carries through to the member name.
        /// </summary>
        [XEnum("irregularSeal1"), Description("Explosion 1")]
        Explosion1,

        [XEnum("irregularSeal2"), Description("Explosion 2")]
        Explosion2,

        [XEnum("star4"), Description("4-Point Star")]
        Star4Point,

        [XEnum("star5"), Description("5-Point Star")]
        Star5Point,

        [XEnum("star6"), Description("6-Point Star")]
        Star6Point,

        [XEnum("star7"), Description("7-Point Star")]
        Star7Point,

        [XEnum("star8"), Description("8-Point Star")]
        Star8Point,

        [XEnum("star10"), Description("10-Point Star")]
        Star10Point,

        [XEnum("star12"), Description("12-Point Star")]
        Star12Point,

        [XEnum("star16"), Description("16-Point Star")]
        Star16Point,

        [XEnum("star24"), Description("24-Point Star")]
        Star24Point,

        [XEnum("star32"), Description("32-Point Star")]
        Star32Point,

        /// <summary>
        /// The suffixed "ribbon2" is UpRibbon and the plain "ribbon" is DownRibbon;
        /// "ellipseRibbon2" and "ellipseRibbon" pair with CurvedUpRibbon and CurvedDownRibbon the
        /// same way.
        /// </summary>
        [XEnum("ribbon2"), Description("Up Ribbon")]
        UpRibbon,

        [XEnum("ribbon"), Description("Down Ribbon")]
        DownRibbon,

        [XEnum("ellipseRibbon2"), Description("Curved Up Ribbon")]
        CurvedUpRibbon,

        [XEnum("ellipseRibbon"), Description("Curved Down Ribbon")]
        CurvedDownRibbon,

        [XEnum("verticalScroll"), Description("Vertical Scroll")]
        VerticalScroll,

        [XEnum("horizontalScroll"), Description("Horizontal Scroll")]
        HorizontalScroll,

        [XEnum("wave"), Description("Wave")] Wave,

        [XEnum("doubleWave"), Description("Double Wave")]
        DoubleWave,

        /// <summary>
        /// The "wedge" tokens drop that word from their names: "wedgeRectCallout",
        /// "wedgeRoundRectCallout" and "wedgeEllipseCallout" become RectangularCallout,
        /// RoundedRectangularCallout and OvalCallout.
        /// </summary>
        [XEnum("wedgeRectCallout"), Description("Rectangular Callout")]
        RectangularCallout,

        [XEnum("wedgeRoundRectCallout"), Description("Rounded Rectangular Callout")]
        RoundedRectangularCallout,

        [XEnum("wedgeEllipseCallout"), Description("Oval Callout")]
        OvalCallout,

        [XEnum("cloudCallout"), Description("Cloud Callout")]
        CloudCallout,

        /// <summary>
        /// Twelve line callouts follow in four families of three, each family set by its token
        /// prefix. "borderCallout" gives the plain LineCallout, "accentCallout" the AccentBar form,
        /// "callout" the NoBorder form and "accentBorderCallout" the BorderAndAccentBar form; for
        /// example "callout2" is LineCallout2NoBorder.
        /// </summary>
        [XEnum("borderCallout1"), Description("Line Callout 1")]
        LineCallout1,

        [XEnum("borderCallout2"), Description("Line Callout 2")]
        LineCallout2,

        [XEnum("borderCallout3"), Description("Line Callout 3")]
        LineCallout3,

        [XEnum("accentCallout1"), Description("Line Callout 1 (Accent Bar)")]
        LineCallout1AccentBar,

        [XEnum("accentCallout2"), Description("Line Callout 2 (Accent Bar)")]
        LineCallout2AccentBar,

        [XEnum("accentCallout3"), Description("Line Callout 3 (Accent Bar)")]
        LineCallout3AccentBar,

        [XEnum("callout1"), Description("Line Callout 1 (No Border)")]
        LineCallout1NoBorder,

        [XEnum("callout2"), Description("Line Callout 2 (No Border)")]
        LineCallout2NoBorder,

        [XEnum("callout3"), Description("Line Callout 3 (No Border)")]
        LineCallout3NoBorder,

        [XEnum("accentBorderCallout1"), Description("Line Callout 1 (Border and Accent Bar)")]
        LineCallout1BorderAndAccentBar,

        [XEnum("accentBorderCallout2"), Description("Line Callout 2 (Border and Accent Bar)")]
        LineCallout2BorderAndAccentBar,

        [XEnum("accentBorderCallout3"), Description("Line Callout 3 (Border and Accent Bar)")]
        LineCallout3BorderAndAccentBar,

        [XEnum("actionButtonBackPrevious"), Description("Action Button: Back or Previous")]
        ActionButtonBackOrPrevious,

        [XEnum("actionButtonForwardNext"), Description("Action Button: Forward or Next")]
        ActionButtonForwardOrNext,

        [XEnum("actionButtonBeginning"), Description("Action Button: Beginning")]
        ActionButtonBeginning,

        [XEnum("actionButtonEnd"), Description("Action Button: End")]
        ActionButtonEnd,

        [XEnum("actionButtonHome"), Description("Action Button: Home")]
        ActionButtonHome,

        [XEnum("actionButtonInformation"), Description("Action Button: Information")]
        ActionButtonInformation,

        [XEnum("actionButtonReturn"), Description("Action Button: Return")]
        ActionButtonReturn,

        [XEnum("actionButtonMovie"), Description("Action Button: Movie")]
        ActionButtonMovie,

        [XEnum("actionButtonDocument"), Description("Action Button: Document")]
        ActionButtonDocument,

        [XEnum("actionButtonSound"), Description("Action Button: Sound")]
        ActionButtonSound,

        [XEnum("actionButtonHelp"), Description("Action Button: Help")]
        ActionButtonHelp,

        /// <summary>
        /// Token "actionButtonBlank", but the member and label say Custom; at value 161 it is the
        /// last action button.
        /// </summary>
        [XEnum("actionButtonBlank"), Description("Action Button: Custom")]
        ActionButtonCustom,

        [XEnum("curvedConnector2"), Description("Curved Connector 2")]
        CurvedConnector2,

        [XEnum("curvedConnector4"), Description("Curved Connector 4")]
        CurvedConnector4,

        [XEnum("curvedConnector5"), Description("Curved Connector 5")]
        CurvedConnector5,

        /// <summary>
        /// Labelled "Bent Connector 2", not "Elbow Connector 2", though the name keeps Elbow to
        /// line up with ElbowConnector; the token is "bentConnector2".
        /// </summary>
        [XEnum("bentConnector2"), Description("Bent Connector 2")]
        ElbowConnector2,

        [XEnum("bentConnector4"), Description("Bent Connector 4")]
        ElbowConnector4,

        [XEnum("bentConnector5"), Description("Bent Connector 5")]
        ElbowConnector5,

        [XEnum("lineInv"), Description("Line Inverse")]
        LineInverse,

        /// <summary>
        /// The "straightConnector1" token carries the label "Straight Connector", identical to
        /// Line's. At value 168 it is a separate member, so converting between the two by label is
        /// ambiguous.
        /// </summary>
        [XEnum("straightConnector1"), Description("Straight Connector")]
        StraightConnector,

        [XEnum("chartPlus"), Description("Chart Plus")]
        ChartPlus,

        [XEnum("chartStar"), Description("Chart Star")]
        ChartStar,

        [XEnum("chartX"), Description("Chart X")]
        ChartX,

        [XEnum("cornerTabs"), Description("Corner Tabs")]
        CornerTabs,

        [XEnum("funnel"), Description("Funnel")]
        Funnel,

        [XEnum("gear6"), Description("Gear 6")]
        Gear6,

        [XEnum("gear9"), Description("Gear 9")]
        Gear9,

        [XEnum("nonIsoscelesTrapezoid"), Description("Non-Isosceles Trapezoid")]
        NonIsoscelesTrapezoid,

        [XEnum("pieWedge"), Description("Pie Wedge")]
        PieWedge,

        [XEnum("plaqueTabs"), Description("Plaque Tabs")]
        PlaqueTabs,

        [XEnum("squareTabs"), Description("Square Tabs")]
        SquareTabs,

        [XEnum("leftCircularArrow"), Description("Left Circular Arrow")]
        LeftCircularArrow,

        [XEnum("leftRightCircularArrow"), Description("Left-Right Circular Arrow")]
        LeftRightCircularArrow,

        [XEnum("swooshArrow"), Description("Swoosh Arrow")]
        SwooshArrow,

        [XEnum("upDownArrowCallout"), Description("Up-Down Arrow Callout")]
        UpDownArrowCallout,

        /// <summary>
        /// Keeps the "offline" of its token, unlike "flowChartOnlineStorage", which is named
        /// FlowchartStoredData.
        /// </summary>
        [XEnum("flowChartOfflineStorage"), Description("Flowchart: Off-line Storage")]
        FlowchartOfflineStorage,

        /// <summary>
        /// Last member, value 186, so the enum holds 187 members; a member added after it takes 187
        /// and leaves every existing integer as it is.
        /// </summary>
        [XEnum("leftRightRibbon"), Description("Left-Right Ribbon")]
        LeftRightRibbon,
    }
}
