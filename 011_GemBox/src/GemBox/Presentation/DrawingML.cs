using System;
using System.ComponentModel;
using GemBox.DrawingML;
using GemBox.Xml;

namespace GemBox.Presentation
{
    #region ColorName

    /// <summary>
    /// Specifies a color name.
    /// </summary>
    public enum ColorName
    {
        /// <summary>
        /// The color is undefined.
        /// </summary>
        None,
        /// <summary>
        /// The color is specified with its RGB value in <see cref="Drawings.FillFormat.Color"/> or <see cref="Drawings.LineFormat.Color"/> properties.
        /// </summary>
        Custom,
        /// <summary>
        /// Transparent color.
        /// </summary>
        Transparent,
        /// <summary>
        /// AliceBlue color.
        /// </summary>
        AliceBlue,
        /// <summary>
        /// AntiqueWhite color.
        /// </summary>
        AntiqueWhite,
        /// <summary>
        /// Aqua color.
        /// </summary>
        Aqua,
        /// <summary>
        /// Aquamarine color.
        /// </summary>
        Aquamarine,
        /// <summary>
        /// Azure color.
        /// </summary>
        Azure,
        /// <summary>
        /// Beige color.
        /// </summary>
        Beige,
        /// <summary>
        /// Bisque color.
        /// </summary>
        Bisque,
        /// <summary>
        /// Black color.
        /// </summary>
        Black,
        /// <summary>
        /// BlanchedAlmond color.
        /// </summary>
        BlanchedAlmond,
        /// <summary>
        /// Blue color.
        /// </summary>
        Blue,
        /// <summary>
        /// BlueViolet color.
        /// </summary>
        BlueViolet,
        /// <summary>
        /// Brown color.
        /// </summary>
        Brown,
        /// <summary>
        /// BurlyWood color.
        /// </summary>
        BurlyWood,
        /// <summary>
        /// CadetBlue color.
        /// </summary>
        CadetBlue,
        /// <summary>
        /// Chartreuse color.
        /// </summary>
        Chartreuse,
        /// <summary>
        /// Chocolate color.
        /// </summary>
        Chocolate,
        /// <summary>
        /// Coral color.
        /// </summary>
        Coral,
        /// <summary>
        /// CornflowerBlue color.
        /// </summary>
        CornflowerBlue,
        /// <summary>
        /// Cornsilk color.
        /// </summary>
        Cornsilk,
        /// <summary>
        /// Crimson color.
        /// </summary>
        Crimson,
        /// <summary>
        /// DarkBlue color.
        /// </summary>
        DarkBlue,
        /// <summary>
        /// DarkCyan color.
        /// </summary>
        DarkCyan,
        /// <summary>
        /// DarkGoldenrod color.
        /// </summary>
        DarkGoldenrod,
        /// <summary>
        /// DarkGray color.
        /// </summary>
        DarkGray,
        /// <summary>
        /// DarkGreen color.
        /// </summary>
        DarkGreen,
        /// <summary>
        /// DarkKhaki color.
        /// </summary>
        DarkKhaki,
        /// <summary>
        /// DarkMagenta color.
        /// </summary>
        DarkMagenta,
        /// <summary>
        /// DarkOliveGreen color.
        /// </summary>
        DarkOliveGreen,
        /// <summary>
        /// DarkOrange color.
        /// </summary>
        DarkOrange,
        /// <summary>
        /// DarkOrchid color.
        /// </summary>
        DarkOrchid,
        /// <summary>
        /// DarkRed color.
        /// </summary>
        DarkRed,
        /// <summary>
        /// DarkSalmon color.
        /// </summary>
        DarkSalmon,
        /// <summary>
        /// DarkSeaGreen color.
        /// </summary>
        DarkSeaGreen,
        /// <summary>
        /// DarkSlateBlue color.
        /// </summary>
        DarkSlateBlue,
        /// <summary>
        /// DarkSlateGray color.
        /// </summary>
        DarkSlateGray,
        /// <summary>
        /// DarkTurquoise color.
        /// </summary>
        DarkTurquoise,
        /// <summary>
        /// DarkViolet color.
        /// </summary>
        DarkViolet,
        /// <summary>
        /// DeepPink color.
        /// </summary>
        DeepPink,
        /// <summary>
        /// DeepSkyBlue color.
        /// </summary>
        DeepSkyBlue,
        /// <summary>
        /// DimGray color.
        /// </summary>
        DimGray,
        /// <summary>
        /// DodgerBlue color.
        /// </summary>
        DodgerBlue,
        /// <summary>
        /// Firebrick color.
        /// </summary>
        Firebrick,
        /// <summary>
        /// FloralWhite color.
        /// </summary>
        FloralWhite,
        /// <summary>
        /// ForestGreen color.
        /// </summary>
        ForestGreen,
        /// <summary>
        /// Gainsboro color.
        /// </summary>
        Gainsboro,
        /// <summary>
        /// GhostWhite color.
        /// </summary>
        GhostWhite,
        /// <summary>
        /// Gold color.
        /// </summary>
        Gold,
        /// <summary>
        /// Goldenrod color.
        /// </summary>
        Goldenrod,
        /// <summary>
        /// Gray color.
        /// </summary>
        Gray,
        /// <summary>
        /// Green color.
        /// </summary>
        Green,
        /// <summary>
        /// GreenYellow color.
        /// </summary>
        GreenYellow,
        /// <summary>
        /// Honeydew color.
        /// </summary>
        Honeydew,
        /// <summary>
        /// HotPink color.
        /// </summary>
        HotPink,
        /// <summary>
        /// IndianRed color.
        /// </summary>
        IndianRed,
        /// <summary>
        /// Indigo color.
        /// </summary>
        Indigo,
        /// <summary>
        /// Ivory color.
        /// </summary>
        Ivory,
        /// <summary>
        /// Khaki color.
        /// </summary>
        Khaki,
        /// <summary>
        /// Lavender color.
        /// </summary>
        Lavender,
        /// <summary>
        /// LavenderBlush color.
        /// </summary>
        LavenderBlush,
        /// <summary>
        /// LawnGreen color.
        /// </summary>
        LawnGreen,
        /// <summary>
        /// LemonChiffon color.
        /// </summary>
        LemonChiffon,
        /// <summary>
        /// LightBlue color.
        /// </summary>
        LightBlue,
        /// <summary>
        /// LightCoral color.
        /// </summary>
        LightCoral,
        /// <summary>
        /// LightCyan color.
        /// </summary>
        LightCyan,
        /// <summary>
        /// LightGoldenrodYellow color.
        /// </summary>
        LightGoldenrodYellow,
        /// <summary>
        /// LightGray color.
        /// </summary>
        LightGray,
        /// <summary>
        /// LightGreen color.
        /// </summary>
        LightGreen,
        /// <summary>
        /// LightPink color.
        /// </summary>
        LightPink,
        /// <summary>
        /// LightSalmon color.
        /// </summary>
        LightSalmon,
        /// <summary>
        /// LightSeaGreen color.
        /// </summary>
        LightSeaGreen,
        /// <summary>
        /// LightSkyBlue color.
        /// </summary>
        LightSkyBlue,
        /// <summary>
        /// LightSlateGray color.
        /// </summary>
        LightSlateGray,
        /// <summary>
        /// LightSteelBlue color.
        /// </summary>
        LightSteelBlue,
        /// <summary>
        /// LightYellow color.
        /// </summary>
        LightYellow,
        /// <summary>
        /// Lime color.
        /// </summary>
        Lime,
        /// <summary>
        /// LimeGreen color.
        /// </summary>
        LimeGreen,
        /// <summary>
        /// Linen color.
        /// </summary>
        Linen,
        /// <summary>
        /// Magenta color.
        /// </summary>
        Magenta,
        /// <summary>
        /// Maroon color.
        /// </summary>
        Maroon,
        /// <summary>
        /// MediumAquamarine color.
        /// </summary>
        MediumAquamarine,
        /// <summary>
        /// MediumBlue color.
        /// </summary>
        MediumBlue,
        /// <summary>
        /// MediumOrchid color.
        /// </summary>
        MediumOrchid,
        /// <summary>
        /// MediumPurple color.
        /// </summary>
        MediumPurple,
        /// <summary>
        /// MediumSeaGreen color.
        /// </summary>
        MediumSeaGreen,
        /// <summary>
        /// MediumSlateBlue color.
        /// </summary>
        MediumSlateBlue,
        /// <summary>
        /// MediumSpringGreen color.
        /// </summary>
        MediumSpringGreen,
        /// <summary>
        /// MediumTurquoise color.
        /// </summary>
        MediumTurquoise,
        /// <summary>
        /// MediumVioletRed color.
        /// </summary>
        MediumVioletRed,
        /// <summary>
        /// MidnightBlue color.
        /// </summary>
        MidnightBlue,
        /// <summary>
        /// MintCream color.
        /// </summary>
        MintCream,
        /// <summary>
        /// MistyRose color.
        /// </summary>
        MistyRose,
        /// <summary>
        /// Moccasin color.
        /// </summary>
        Moccasin,
        /// <summary>
        /// NavajoWhite color.
        /// </summary>
        NavajoWhite,
        /// <summary>
        /// Navy color.
        /// </summary>
        Navy,
        /// <summary>
        /// OldLace color.
        /// </summary>
        OldLace,
        /// <summary>
        /// Olive color.
        /// </summary>
        Olive,
        /// <summary>
        /// OliveDrab color.
        /// </summary>
        OliveDrab,
        /// <summary>
        /// Orange color.
        /// </summary>
        Orange,
        /// <summary>
        /// OrangeRed color.
        /// </summary>
        OrangeRed,
        /// <summary>
        /// Orchid color.
        /// </summary>
        Orchid,
        /// <summary>
        /// PaleGoldenrod color.
        /// </summary>
        PaleGoldenrod,
        /// <summary>
        /// PaleGreen color.
        /// </summary>
        PaleGreen,
        /// <summary>
        /// PaleTurquoise color.
        /// </summary>
        PaleTurquoise,
        /// <summary>
        /// PaleVioletRed color.
        /// </summary>
        PaleVioletRed,
        /// <summary>
        /// PapayaWhip color.
        /// </summary>
        PapayaWhip,
        /// <summary>
        /// PeachPuff color.
        /// </summary>
        PeachPuff,
        /// <summary>
        /// Peru color.
        /// </summary>
        Peru,
        /// <summary>
        /// Pink color.
        /// </summary>
        Pink,
        /// <summary>
        /// Plum color.
        /// </summary>
        Plum,
        /// <summary>
        /// PowderBlue color.
        /// </summary>
        PowderBlue,
        /// <summary>
        /// Purple color.
        /// </summary>
        Purple,
        /// <summary>
        /// Red color.
        /// </summary>
        Red,
        /// <summary>
        /// RosyBrown color.
        /// </summary>
        RosyBrown,
        /// <summary>
        /// RoyalBlue color.
        /// </summary>
        RoyalBlue,
        /// <summary>
        /// SaddleBrown color.
        /// </summary>
        SaddleBrown,
        /// <summary>
        /// Salmon color.
        /// </summary>
        Salmon,
        /// <summary>
        /// SandyBrown color.
        /// </summary>
        SandyBrown,
        /// <summary>
        /// SeaGreen color.
        /// </summary>
        SeaGreen,
        /// <summary>
        /// SeaShell color.
        /// </summary>
        SeaShell,
        /// <summary>
        /// Sienna color.
        /// </summary>
        Sienna,
        /// <summary>
        /// Silver color.
        /// </summary>
        Silver,
        /// <summary>
        /// SkyBlue color.
        /// </summary>
        SkyBlue,
        /// <summary>
        /// SlateBlue color.
        /// </summary>
        SlateBlue,
        /// <summary>
        /// SlateGray color.
        /// </summary>
        SlateGray,
        /// <summary>
        /// Snow color.
        /// </summary>
        Snow,
        /// <summary>
        /// SpringGreen color.
        /// </summary>
        SpringGreen,
        /// <summary>
        /// SteelBlue color.
        /// </summary>
        SteelBlue,
        /// <summary>
        /// Tan color.
        /// </summary>
        Tan,
        /// <summary>
        /// Teal color.
        /// </summary>
        Teal,
        /// <summary>
        /// Thistle color.
        /// </summary>
        Thistle,
        /// <summary>
        /// Tomato color.
        /// </summary>
        Tomato,
        /// <summary>
        /// Turquoise color.
        /// </summary>
        Turquoise,
        /// <summary>
        /// Violet color.
        /// </summary>
        Violet,
        /// <summary>
        /// Wheat color.
        /// </summary>
        Wheat,
        /// <summary>
        /// White color.
        /// </summary>
        White,
        /// <summary>
        /// WhiteSmoke color.
        /// </summary>
        WhiteSmoke,
        /// <summary>
        /// Yellow color.
        /// </summary>
        Yellow,
        /// <summary>
        /// YellowGreen color.
        /// </summary>
        YellowGreen,

        /// <summary>
        /// The current theme's style color.
        /// </summary>
        ThemeStyle,
        /// <summary>
        /// The current theme's Dark1Color color.
        /// </summary>
        ThemeDark1,
        /// <summary>
        /// The current theme's Light1Color color.
        /// </summary>
        ThemeLight1,
        /// <summary>
        /// The current theme's Dark2Color color.
        /// </summary>
        ThemeDark2,
        /// <summary>
        /// The current theme's Light2Color color.
        /// </summary>
        ThemeLight2,
        /// <summary>
        /// The current theme's Accent1Color color.
        /// </summary>
        ThemeAccent1,
        /// <summary>
        /// The current theme's Accent2Color color.
        /// </summary>
        ThemeAccent2,
        /// <summary>
        /// The current theme's Accent3Color color.
        /// </summary>
        ThemeAccent3,
        /// <summary>
        /// The current theme's Accent4Color color.
        /// </summary>
        ThemeAccent4,
        /// <summary>
        /// The current theme's Accent5Color color.
        /// </summary>
        ThemeAccent5,
        /// <summary>
        /// The current theme's Accent6Color color.
        /// </summary>
        ThemeAccent6,
        /// <summary>
        /// The current theme's HlinkColor color.
        /// </summary>
        ThemeHyperlink,
        /// <summary>
        /// The current theme's FollowedHlinkColor color.
        /// </summary>
        ThemeFollowedHyperlink,
        /// <summary>
        /// The current theme's Background1Color color.
        /// </summary>
        ThemeBackground1,
        /// <summary>
        /// The current theme's Text1Color color.
        /// </summary>
        ThemeText1,
        /// <summary>
        /// The current theme's Background2Color color.
        /// </summary>
        ThemeBackground2,
        /// <summary>
        /// The current theme's Text2Color color.
        /// </summary>
        ThemeText2,

        /// <summary>
        /// System 3D dark color.
        /// </summary>
        System3DDark,
        /// <summary>
        /// System 3D light color.
        /// </summary>
        System3DLight,
        /// <summary>
        /// System active border color.
        /// </summary>
        SystemActiveBorder,
        /// <summary>
        /// System active caption color.
        /// </summary>
        SystemActiveCaption,
        /// <summary>
        /// System application workspace color.
        /// </summary>
        SystemApplicationWorkspace,
        /// <summary>
        /// System background color.
        /// </summary>
        SystemBackground,
        /// <summary>
        /// System button face color.
        /// </summary>
        SystemButtonFace,
        /// <summary>
        /// System button highlight color.
        /// </summary>
        SystemButtonHighlight,
        /// <summary>
        /// System button shadow color.
        /// </summary>
        SystemButtonShadow,
        /// <summary>
        /// System button text color.
        /// </summary>
        SystemButtonText,
        /// <summary>
        /// System caption text color.
        /// </summary>
        SystemCaptionText,
        /// <summary>
        /// System gradient active caption color.
        /// </summary>
        SystemGradientActiveCaption,
        /// <summary>
        /// System gradient inactive caption color.
        /// </summary>
        SystemGradientInactiveCaption,
        /// <summary>
        /// System GrayText color.
        /// </summary>
        SystemGrayText,
        /// <summary>
        /// System highlight color.
        /// </summary>
        SystemHighlight,
        /// <summary>
        /// System highlight text color.
        /// </summary>
        SystemHighlightText,
        /// <summary>
        /// System hot light color.
        /// </summary>
        SystemHotLight,
        /// <summary>
        /// System inactive border color.
        /// </summary>
        SystemInactiveBorder,
        /// <summary>
        /// System inactive caption color.
        /// </summary>
        SystemInactiveCaption,
        /// <summary>
        /// System inactive caption text color.
        /// </summary>
        SystemInactiveCaptionText,
        /// <summary>
        /// System info background color.
        /// </summary>
        SystemInfoBack,
        /// <summary>
        /// System info text color.
        /// </summary>
        SystemInfoText,
        /// <summary>
        /// System menu color.
        /// </summary>
        SystemMenu,
        /// <summary>
        /// System menu bar color.
        /// </summary>
        SystemMenuBar,
        /// <summary>
        /// System menu highlight color.
        /// </summary>
        SystemMenuHighlight,
        /// <summary>
        /// System menu text color.
        /// </summary>
        SystemMenuText,
        /// <summary>
        /// System scroll bar color.
        /// </summary>
        SystemScrollBar,
        /// <summary>
        /// System window color.
        /// </summary>
        SystemWindow,
        /// <summary>
        /// System window frame color.
        /// </summary>
        SystemWindowFrame,
        /// <summary>
        /// System window text color.
        /// </summary>
        SystemWindowText,
    }

    #endregion

    #region DrawingType

    /// <summary>
    /// Specifies drawing's type.
    /// </summary>
    public enum DrawingType
    {
        /// <summary>
        /// Specifies that drawing is of type GroupShape.
        /// </summary>
        GroupShape,
        /// <summary>
        /// Specifies that drawing is of type Shape.
        /// </summary>
        Shape,
        /// <summary>
        /// Specifies that drawing is of type Connector.
        /// </summary>
        Connector,
        /// <summary>
        /// Specifies that drawing is of type Picture.
        /// </summary>
        Picture,
        /// <summary>
        /// Specifies that drawing is of type GraphicFrame.
        /// </summary>
        GraphicFrame,
        /// <summary>
        /// Represents an unknown drawing.
        /// </summary>
        UnknownDrawing,
    }

    #endregion

    #region FillFormatType

    /// <summary>
    /// Specifies fill type of a drawing.
    /// </summary>
    public enum FillFormatType
    {
        /// <summary>
        /// Specifies no fill.
        /// </summary>
        None,
        /// <summary>
        /// Specifies solid fill.
        /// </summary>
        Solid,
        /// <summary>
        /// Specifies gradient fill.
        /// </summary>
        Gradient,
        /// <summary>
        /// Specifies picture fill.
        /// </summary>
        Picture,
        /// <summary>
        /// Specifies pattern fill.
        /// </summary>
        Pattern,
        /// <summary>
        /// Specifies fill defined by slide background.
        /// </summary>
        SlideBackground,
    }

    #endregion

    #region GradientFillType

    /// <summary>
    /// Specifies the type of gradient fill.
    /// </summary>
    public enum GradientFillType
    {
        /// <summary>
        /// Linear gradient fill.
        /// </summary>
        Linear,
        /// <summary>
        /// Radial gradient fill.
        /// </summary>
        Radial,
        /// <summary>
        /// Rectangular gradient fill.
        /// </summary>
        Rectangular,
        /// <summary>
        /// Path gradient fill.
        /// </summary>
        Path,
    }

    #endregion

    #region LineArrowSize

    /// <summary>
    /// Specifies line arrow size.
    /// </summary>
    public enum LineArrowSize
    {
        /// <summary>
        /// Size 1
        /// </summary>
        Size1,
        /// <summary>
        /// Size 2
        /// </summary>
        Size2,
        /// <summary>
        /// Size 3
        /// </summary>
        Size3,
        /// <summary>
        /// Size 4
        /// </summary>
        Size4,
        /// <summary>
        /// Size 5
        /// </summary>
        Size5,
        /// <summary>
        /// Size 6
        /// </summary>
        Size6,
        /// <summary>
        /// Size 7
        /// </summary>
        Size7,
        /// <summary>
        /// Size 8
        /// </summary>
        Size8,
        /// <summary>
        /// Size 9
        /// </summary>
        Size9,
    }

    #endregion

    #region LineArrowType

    /// <summary>
    /// Specifies line arrow type.
    /// </summary>
    public enum LineArrowType
    {
        /// <summary>
        /// No arrow
        /// </summary>
        NoArrow,
        /// <summary>
        /// Arrow
        /// </summary>
        Arrow,
        /// <summary>
        /// Open arrow
        /// </summary>
        OpenArrow,
        /// <summary>
        /// Stealth arrow
        /// </summary>
        StealthArrow,
        /// <summary>
        /// Diamond arrow
        /// </summary>
        DiamondArrow,
        /// <summary>
        /// Oval arrow
        /// </summary>
        OvalArrow,
    }

    #endregion

    #region LineCapType

    /// <summary>
    /// Specifies line cap type.
    /// </summary>
    public enum LineCapType
    {
        /// <summary>
        /// Square
        /// </summary>
        Square,
        /// <summary>
        /// Round
        /// </summary>
        Round,
        /// <summary>
        /// Flat
        /// </summary>
        Flat,
    }

    #endregion

    #region LineCompoundType

    /// <summary>
    /// Specifies line compound type.
    /// </summary>
    public enum LineCompoundType
    {
        /// <summary>
        /// Single
        /// </summary>
        Single,
        /// <summary>
        /// Double
        /// </summary>
        Double,
        /// <summary>
        /// ThickThin
        /// </summary>
        ThickThin,
        /// <summary>
        /// ThinThick
        /// </summary>
        ThinThick,
        /// <summary>
        /// Triple
        /// </summary>
        Triple,
    }

    #endregion

    #region LineDashType

    /// <summary>
    /// Specifies line dash type.
    /// </summary>
    public enum LineDashType
    {
        /// <summary>
        /// Solid
        /// </summary>
        Solid,
        /// <summary>
        /// Dot
        /// </summary>
        Dot,
        /// <summary>
        /// Dash
        /// </summary>
        Dash,
        /// <summary>
        /// DashDot
        /// </summary>
        DashDot,
        /// <summary>
        /// LongDash
        /// </summary>
        LongDash,
        /// <summary>
        /// LongDashDot
        /// </summary>
        LongDashDot,
        /// <summary>
        /// LongDashDotDot
        /// </summary>
        LongDashDotDot,
        /// <summary>
        /// RoundDot
        /// </summary>
        RoundDot,
        /// <summary>
        /// SquareDot
        /// </summary>
        SquareDot,
        /// <summary>
        /// SystemDashDot
        /// </summary>
        SystemDashDot,
        /// <summary>
        /// SystemDashDotDot
        /// </summary>
        SystemDashDotDot,
        /// <summary>
        /// Custom
        /// </summary>
        Custom,
    }

    #endregion

    #region LineJoinType

    /// <summary>
    /// Specifies line join type.
    /// </summary>
    public enum LineJoinType
    {
        /// <summary>
        /// Round
        /// </summary>
        Round,
        /// <summary>
        /// Bevel
        /// </summary>
        Bevel,
        /// <summary>
        /// Miter
        /// </summary>
        Miter,
    }

    #endregion

    #region PatternFillType

    /// <summary>
    /// Specifies pattern fill type.
    /// </summary>
    public enum PatternFillType
    {
        /// <summary>
        /// Nil
        /// </summary>
        [Description("Nil")]
        [XEnum("nil")]
        Nil = -1,
        /// <summary>
        /// Clear
        /// </summary>
        [Description("Clear")]
        [XEnum("clear")]
        Clear = 0,
        /// <summary>
        /// Solid
        /// </summary>
        [Description("Solid")]
        [XEnum("solid")]
        Solid = 1,
        /// <summary>
        /// Percentage 5
        /// </summary>
        [Description("5%")]
        [XEnum("pct5")]
        Percent5 = 2,
        /// <summary>
        /// Percentage 10
        /// </summary>
        [Description("10%")]
        [XEnum("pct10")]
        Percent10 = 3,
        /// <summary>
        /// Percentage 12
        /// </summary>
        [Description("12%")]
        [XEnum("pct12")]
        Percent12 = 4,
        /// <summary>
        /// Percentage 15
        /// </summary>
        [Description("15%")]
        [XEnum("pct15")]
        Percent15 = 5,
        /// <summary>
        /// Percentage 20
        /// </summary>
        [Description("20%")]
        [XEnum("pct20")]
        Percent20 = 6,
        /// <summary>
        /// Percentage 25
        /// </summary>
        [Description("25%")]
        [XEnum("pct25")]
        Percent25 = 7,
        /// <summary>
        /// Percentage 30
        /// </summary>
        [Description("30%")]
        [XEnum("pct30")]
        Percent30 = 8,
        /// <summary>
        /// Percentage 35
        /// </summary>
        [Description("35%")]
        [XEnum("pct35")]
        Percent35 = 9,
        /// <summary>
        /// Percentage 37
        /// </summary>
        [Description("37%")]
        [XEnum("pct37")]
        Percent37 = 10,
        /// <summary>
        /// Percentage 40
        /// </summary>
        [Description("40%")]
        [XEnum("pct40")]
        Percent40 = 11,
        /// <summary>
        /// Percentage 45
        /// </summary>
        [Description("45%")]
        [XEnum("pct45")]
        Percent45 = 12,
        /// <summary>
        /// Percentage 50
        /// </summary>
        [Description("50%")]
        [XEnum("pct50")]
        Percent50 = 13,
        /// <summary>
        /// Percentage 55
        /// </summary>
        [Description("55%")]
        [XEnum("pct55")]
        Percent55 = 14,
        /// <summary>
        /// Percentage 60
        /// </summary>
        [Description("60%")]
        [XEnum("pct60")]
        Percent60 = 15,
        /// <summary>
        /// Percentage 62
        /// </summary>
        [Description("62%")]
        [XEnum("pct62")]
        Percent62 = 16,
        /// <summary>
        /// Percentage 65
        /// </summary>
        [Description("65%")]
        [XEnum("pct65")]
        Percent65 = 17,
        /// <summary>
        /// Percentage 70
        /// </summary>
        [Description("70%")]
        [XEnum("pct70")]
        Percent70 = 18,
        /// <summary>
        /// Percentage 75
        /// </summary>
        [Description("75%")]
        [XEnum("pct75")]
        Percent75 = 19,
        /// <summary>
        /// Percentage 80
        /// </summary>
        [Description("80%")]
        [XEnum("pct80")]
        Percent80 = 20,
        /// <summary>
        /// Percentage 85
        /// </summary>
        [Description("85%")]
        [XEnum("pct85")]
        Percent85 = 21,
        /// <summary>
        /// Percentage 87
        /// </summary>
        [Description("87%")]
        [XEnum("pct87")]
        Percent87 = 22,
        /// <summary>
        /// Percentage 90
        /// </summary>
        [Description("90%")]
        [XEnum("pct90")]
        Percent90 = 23,
        /// <summary>
        /// Percentage 95
        /// </summary>
        [Description("95%")]
        [XEnum("pct95")]
        Percent95 = 24,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced horizontal lines at the distance of 3 pt. A black horizontal line is drawn over it thrice the width of each orange line.
        /// </summary>
        [Description("Dark Horizontal")]
        [XEnum("dkHorz")]
        DarkHorizontal = 25,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical lines at the distance of 3 pt. A black vertical line is drawn over it thrice the width of each orange line.
        /// </summary>
        [Description("Dark Vertical")]
        [XEnum("dkVert")]
        DarkVertical = 26,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with downward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from top left corner of the pattern area and ending at the bottom right corner of the pattern area. A black line with same orientation is drawn over it.
        /// </summary>
        [Description("Dark Downward Diagonal")]
        [XEnum("dkDnDiag")]
        DarkDownwardDiagonal = 27,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with upward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from bottom left corner of the pattern area and ending at the top right corner of the pattern area. A black line with same orientation is drawn over it.
        /// </summary>
        [Description("Dark Upward Diagonal")]
        [XEnum("dkUpDiag")]
        DarkUpwardDiagonal = 28,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 3 pt. Cells of 3 pt width and height are formed each filled with orange color.
        /// </summary>
        [Description("Small Checker Board")]
        [XEnum("smCheck")]
        SmallCheckerBoard = 29,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 15 pt. A horizontal line is draw over the vertical line to form duels crossing the lines to create a trellis.
        /// </summary>
        [Description("Trellis")]
        [XEnum("trellis")]
        Trellis = 30,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced horizontal lines at the distance of 15 pt. A black horizontal line is drawn over it with half the width of each orange line.
        /// </summary>
        [Description("Light Horizontal")]
        [XEnum("ltHorz")]
        LightHorizontal = 31,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical lines at the distance of 15 pt. A black vertical line is drawn over it with half the width of each orange line.
        /// </summary>
        [Description("Light Vertical")]
        [XEnum("ltVert")]
        LightVertical = 32,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with downward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from top left corner of the pattern area and ending at the bottom right corner of the pattern area. Lines are drawn at equal distance of 15 pt. A black line with same orientation is drawn over it with half thw width of each orange line.
        /// </summary>
        [Description("Light Downward Diagonal")]
        [XEnum("ltDnDiag")]
        LightDownwardDiagonal = 33,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with upward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from bottom left corner of the pattern area and ending at the top right corner of the pattern area. Lines are drawn at equal distance of 15 pt. A black line with same orientation is drawn over it with half thw width of each orange line.
        /// </summary>
        [Description("Light Upward Diagonal")]
        [XEnum("ltUpDiag")]
        LightUpwardDiagonal = 34,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 15 pt. Cells of 3 pt width and height are formed each filled with orange color.
        /// </summary>
        [Description("Small Grid")]
        [XEnum("smGrid")]
        SmallGrid = 35,
        /// <summary>
        /// Specifies that a pattern in the orange color is generated by drawing joined diamond shapes. The vertical distance between the diamond shape would be 30 pt. Another line of diamond shapes in black color would be drawn that joins the corner points of the orange color diamond shape and that would touch the corner points of black diamond shape of the existing pattern.
        /// </summary>
        [Description("Dotted Diamond")]
        [XEnum("dotDmnd")]
        DottedDiamond = 36,
        /// <summary>
        /// Specifies that a pattern generated by drawing an orange color dots on black color lines drawn on intersection of equally spaced vertical and horizontal reference lines with equal vertical and horizontal distance of 30 pt. Lines are drawn that are thrice of 3 pt wide, each starting from the corner of the pattern area and having downward direction crossing the orange dotted horizontal lines.
        /// </summary>
        [Description("Wide Downward Diagonal")]
        [XEnum("wdDnDiag")]
        WideDownwardDiagonal = 37,
        /// <summary>
        /// Specifies that a pattern generated by drawing an orange color dots on black color lines drawn on intersection of equally spaced vertical and horizontal reference lines with equal vertical and horizontal distance of 30 pt. Lines are drawn that are thrice of 3 pt wide, each starting from the corner of the pattern area and having upward direction crossing the orange dotted horizontal lines.
        /// </summary>
        [Description("Wide Upward Diagonal")]
        [XEnum("wdUpDiag")]
        WideUpwardDiagonal = 38,
        /// <summary>
        /// Specifies that a pattern is generated by drawing orange dash lines of 2.34 pt width and black dash lines of 0.78 pt width. Orange color dash lines are drawn horizontally over the black color dash lines.
        /// </summary>
        [Description("Dashed Upward Diagonal")]
        [XEnum("dashUpDiag")]
        DashedUpwardDiagonal = 39,
        /// <summary>
        /// Specifies that a pattern is generated by drawing orange dash lines of 2.34 pt width and black dash lines of 0.78 pt width. Orange color dash lines are drawn horizontally over the black color dash lines.
        /// </summary>
        [Description("Dashed Downward Diagonal")]
        [XEnum("dashDnDiag")]
        DashedDownwardDiagonal = 40,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical lines at the distance of 6 pt. A black vertical line is drawn over it one third the width of each orange line.
        /// </summary>
        [Description("Narrow Vertical")]
        [XEnum("narVert")]
        NarrowVertical = 41,
        /// <summary>
        /// Specifies that a pattern is generated by drawing horizontal lines in orange color, equally spaced and the distance between each line is 6 pt. When a horizontal line is drawn, black dashes of 3 pt width and space of 3 pt length are also drawn on each orange line.
        /// </summary>
        [Description("Narrow Horizontal")]
        [XEnum("narHorz")]
        NarrowHorizontal = 42,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing dotted line of 1.5 pt with space of 4 pt. A black vertical line is drawn over it one third the width of each orange line.
        /// </summary>
        [Description("Dashed Vertical")]
        [XEnum("dashVert")]
        DashedVertical = 43,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing dotted line of 1.5 pt with space of 4 pt. A black horizontal line is drawn over it one third the width of each orange line.
        /// </summary>
        [Description("Dashed Horizontal")]
        [XEnum("dashHorz")]
        DashedHorizontal = 44,
        /// <summary>
        /// Specifies that a pattern generated by drawing an orange dots on a large black vertical and horizontal grid in orange color over it with distance between each grid point is 30 pt (both vertically and horizontally). The diameter of each dot is 6 pt. Black lines are drawn intersecting the orange dots such that the black line is of the width of 3 pt and starts at the corner of the orange color grid area and have 45 degree angle with the vertical and horizontal reference lines.
        /// </summary>
        [Description("Large Confetti")]
        [XEnum("lgConfetti")]
        LargeConfetti = 45,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 30 pt. Cells of 21 pt width and height are formed in orange color.
        /// </summary>
        [Description("Large Grid")]
        [XEnum("lgGrid")]
        LargeGrid = 46,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced horizontal lines at the distance of 6 pt. A black horizontal line is drawn over it one third the width of each orange line. Another black line is drawn over it that intersects the horizontal line at the midpoint of distance between 2 successive horizontal lines.
        /// </summary>
        [Description("Horizontal Brick")]
        [XEnum("horzBrick")]
        HorizontalBrick = 47,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 30 pt. Cells of 21 pt width and height are formed in orange color. A black square of 3 pt side is drawn inside it.
        /// </summary>
        [Description("Large Checker Board")]
        [XEnum("lgCheck")]
        LargeCheckerBoard = 48,
        /// <summary>
        /// Specifies that a pattern generated by drawing an orange dots on a large black vertical and horizontal grid in orange color over it with distance between each grid point is 15 pt (both vertically and horizontally). The diameter of each dot is 3 pt. Black lines are drawn intersecting the orange dots such that the black line is of the width of 1.5 pt and starts at the corner of the orange color grid area and have 45 degree angle with the vertical and horizontal reference lines.
        /// </summary>
        [Description("Small Confetti")]
        [XEnum("smConfetti")]
        SmallConfetti = 49,
        /// <summary>
        /// Specifies that a pattern generated by drawing orange dash lines of both horizontal and vertical nature. Perfect black diamond shapes are put in between the dash lines. The diamond shape black line drawn is of 1.5 pt.
        /// </summary>
        [Description("Zig Zag")]
        [XEnum("zigZag")]
        ZigZag = 50,
        /// <summary>
        /// Specifies that a pattern generated by drawing large black diamond shapes in orange color. The lines drawn in black to form the diamond shapes are of 6 pt and the horizontal and vertical distance between the diamonds are of 12 pt along horizontal and vertical direction. The horizontal lines drawn to form the diamond shapes are of 9 pt thick and vertical lines are of 3 pt.
        /// </summary>
        [Description("Solid Diamond")]
        [XEnum("solidDmnd")]
        SolidDiamond = 51,
        /// <summary>
        /// Specifies that a pattern generated by drawing orange dots on black color lines drawn on intersection of equally spaced vertical and horizontal reference lines with equal vertical and horizontal distance of 6 pt. Lines are drawn that are 3 pt thick and that start from the corner of the orange dotted grid. The lines are in upward direction and touch the orange dots.
        /// </summary>
        [Description("Diagonal Brick")]
        [XEnum("diagBrick")]
        DiagonalBrick = 52,
        /// <summary>
        /// Specifies that a pattern generated by drawing black lines to form square in orange color such that the area between black square lines are in orange color. The distance between the square holes are 12 pt and the thickness of the square is 3 pt.
        /// </summary>
        [Description("Outlined Diamond")]
        [XEnum("openDmnd")]
        OutlinedDiamond = 53,
        /// <summary>
        /// Specifies that a pattern generated by drawing orange dots on a large black vertical and horizontal grid in orange color over it with distance between each grid point is 15 pt (both vertically and horizontally). The diameter of each dot is 6 pt. Black lines are drawn intersecting the orange dots such that the black line is of the width of 1.5 pt and starts at the corner of the orange color grid area and have 30 degree angle with the vertical and 60 degree with the horizontal reference lines.
        /// </summary>
        [Description("Plaid")]
        [XEnum("plaid")]
        Plaid = 54,
        /// <summary>
        /// Specifies that a pattern generated by filling black colored square cells each of diameter 3 pt at the distance of 6 pt (both vertically and horizontally) on an orange background.
        /// </summary>
        [Description("Sphere")]
        [XEnum("sphere")]
        Sphere = 55,
        /// <summary>
        /// Specifies that a pattern generated by filling orange color lines on black lines drawn horizontally and vertically. The black vertical and horizontal lines are drawn at equal distance of 6 pt and are almost of 6 pt thick. One third of the thickness of both orange and black color opaque the vertical and horizontal black lines.
        /// </summary>
        [Description("Weave")]
        [XEnum("weave")]
        Weave = 56,
        /// <summary>
        /// Specifies that a pattern generated by filling equally spaced orange dots on a black horizontal and vertical grid on an entire orange colored background. The distance between 2 successive orange dots are 15 pt (both horizontally and vertically) and the diameter is 3 pt.
        /// </summary>
        [Description("Dotted Grid")]
        [XEnum("dotGrid")]
        DottedGrid = 57,
        /// <summary>
        /// Specifies that a pattern generated by filling orange color on black color separated circular region. The diameter of each black circle is 12 pt and both vertically and horizontally each circle is at a gap of 21 pt.
        /// </summary>
        [Description("Divot")]
        [XEnum("divot")]
        Divot = 58,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing black lines, that are equally spaced horizontal, touching the sides and forming 45 degree angle with the vertical and horizontal reference lines. Multiple lines are drawn in black color at the horizontal distance of 3 pt. The vertical distance between these pair of lines is 6 pt. Orange color is then filled in the region between the drawn lines.
        /// </summary>
        [Description("Shingle")]
        [XEnum("shingle")]
        Shingle = 59,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing black arc lines joined in a pattern such that the pattern resembles the wave. The gap between two successive peak of the wave is 21 pt and the distance between the crest and trough is 12 pt. The thickness of the wave is of 3 pt.
        /// </summary>
        [Description("Wave")]
        [XEnum("wave")]
        Wave = 60,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced horizontal lines at the distance of 6 pt. A black horizontal line is drawn over it one third the width of each orange line.
        /// </summary>
        [Description("Horizontal")]
        [XEnum("horz")]
        Horizontal = 61,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical lines at the distance of 6 pt. A black vertical line is drawn over it one third the width of each orange line.
        /// </summary>
        [Description("Vertical")]
        [XEnum("vert")]
        Vertical = 62,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines at the distance of 6 pt. Black vertical and horizontal lines are drawn over it one third of the width of each orange line.
        /// </summary>
        [Description("Cross")]
        [XEnum("cross")]
        Cross = 63,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with downward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from top left corner of the pattern area and ending at the bottom right corner of the pattern area. Lines are drawn at equal distance of 6 pt. A black line with same orientation is drawn over it with third the width of each orange line.
        /// </summary>
        [Description("Downward Diagonal")]
        [XEnum("dnDiag")]
        DownwardDiagonal = 64,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with upward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from bottom left corner of the pattern area and ending at the top right corner of the pattern area. Lines are drawn at equal distance of 6 pt. A black line with same orientation is drawn over it with third the width of each orange line.
        /// </summary>
        [Description("Upward Diagonal")]
        [XEnum("upDiag")]
        UpwardDiagonal = 65,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines crossing each other diagonally at an angle 45 degree to the horizontal and vertical reference lines. Lines are drawn at equal distance of 21 pt. The lines are drawn in black color with third the width of each orange lines.
        /// </summary>
        [Description("Diagonal Cross")]
        [XEnum("diagCross")]
        DiagonalCross = 66,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in black color at the distance of 6 pt. The lines are one third of the pt of the orange lines.
        /// </summary>
        [Description("Horizontal Cross")]
        [XEnum("horzCross")]
        HorizontalCross = 67,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced diagonal lines with downward orientation at an angle 45 degree to the horizontal and vertical reference lines such that the line is drawn starting from top left corner of the pattern area and ending at the bottom right corner of the pattern area. Lines are drawn at equal distance of 6 pt. The lines are drawn in black color with the width of one third the width of the orange line.
        /// </summary>
        [Description("Diagonal Stripe")]
        [XEnum("diagStripe")]
        DiagonalStripe = 68,
        /// <summary>
        /// Specifies that a pattern generated by drawing diagonal orange lines with downward orientation with gap of 6 pt, where the starting points of all the lines are on the same vertical reference above the horizontal reference. These lines are drawn thrice the thickness of black lines of downward orientation, with starting points of all the black lines are on whose on horizontal reference point.
        /// </summary>
        [Description("Reverse Diagonal Stripe")]
        [XEnum("reverseDiagStripe")]
        ReverseDiagonalStripe = 69,
        /// <summary>
        /// Specifies that a pattern generated with orange colored horizontal lines where the distance between the lines is 6 pt and horizontal black lines are generated that are one third the width of the orange lines.
        /// </summary>
        [Description("Horizontal Stripe")]
        [XEnum("horzStripe")]
        HorizontalStripe = 70,
        /// <summary>
        /// Specifies that a pattern generated with orange colored vertical lines where the distance between the lines is 6 pt and vertical black lines are generated that are one third the width of the orange lines.
        /// </summary>
        [Description("Vertical Stripe")]
        [XEnum("vertStripe")]
        VerticalStripe = 71,
        /// <summary>
        /// Specifies that the pattern in orange color that is generated by drawing a criss cross pattern of diagonal lines arranged orthogonally to each other. Lines are drawn at equal distance of 6 pt and the width of each line is 3 pt.
        /// </summary>
        [Description("Thin Diagonal Cross")]
        [XEnum("thinDiagCross")]
        ThinDiagonalCross = 72,
        /// <summary>
        /// Specifies that a pattern generated with orange colored equally spaced downward diagonal lines, starting from the top left corner, at the distance of 6 pt and the width of each downward diagonal line is 3 pt.
        /// </summary>
        [Description("Thin Diagonal Stripe")]
        [XEnum("thinDiagStripe")]
        ThinDiagonalStripe = 73,
        /// <summary>
        /// Specifies that a pattern generated with orange colored equally spaced upward diagonal lines, starting from the bottom left corner, at the distance of 6 pt and the width of each downward diagonal line is 3 pt.
        /// </summary>
        [Description("Thin Reverse Diagonal Stripe")]
        [XEnum("thinReverseDiagStripe")]
        ThinReverseDiagonalStripe = 74,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical and horizontal lines in orange color at the distance of 6 pt. The lines are 2.25 pt of the lines drawn in white color.
        /// </summary>
        [Description("Thin Horizontal Cross")]
        [XEnum("thinHorzCross")]
        ThinHorizontalCross = 75,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced horizontal lines at the distance of 6 pt. The orange lines are of 6 pt thickness. A white horizontal line is drawn over it with the width of 2.25 pt of each orange line.
        /// </summary>
        [Description("Thin Horizontal Stripe")]
        [XEnum("thinHorzStripe")]
        ThinHorizontalStripe = 76,
        /// <summary>
        /// Specifies that the pattern in orange color is generated by drawing equally spaced vertical lines at the distance of 6 pt. The orange lines are of 6 pt thickness. A white vertical line is drawn over it with the width of 2.25 pt of each orange line.
        /// </summary>
        [Description("Thin Vertical Stripe")]
        [XEnum("thinVertStripe")]
        ThinVerticalStripe = 77,
    }

    #endregion

    #region PictureFormat

    /// <summary>
    /// Specifies picture format.
    /// </summary>
    public enum PictureFormat
    {
        /// <summary>
        /// Jpeg format.
        /// </summary>
        Jpeg,
        /// <summary>
        /// Png format.
        /// </summary>
        Png,
        /// <summary>
        /// Tiff format.
        /// </summary>
        Tiff,
        /// <summary>
        /// Gif format.
        /// </summary>
        Gif,
        /// <summary>
        /// Enhanced metafile format.
        /// </summary>
        Emf,
        /// <summary>
        /// Windows metafile format.
        /// </summary>
        Wmf,
        /// <summary>
        /// Bitmap format.
        /// </summary>
        Bmp,
        /// <summary>
        /// Exif format.
        /// </summary>
        Exif,
        /// <summary>
        /// Icon format.
        /// </summary>
        Ico,
        /// <summary>
        /// SVG format.
        /// </summary>
        Svg,
    }

    #endregion

    #region PictureCompressionType

    /// <summary>
    /// Specifies picture compression type.
    /// </summary>
    public enum PictureCompressionType
    {
        /// <summary>
        /// No compression is applied and the original version of the image is used.
        /// </summary>
        None,
        /// <summary>
        /// Compression which reduces the fidelity of the picture to a level appropriate for sharing over the Internet or printing to a low-resolution black and white printer.
        /// </summary>
        Email,
        /// <summary>
        /// Compression which reduces the fidelity of the picture to a level appropriate for high-quality printing.
        /// </summary>
        HighQualityPrint,
        /// <summary>
        /// Compression which reduces the fidelity of the picture to a level appropriate for printing.
        /// </summary>
        Print,
        /// <summary>
        /// Compression which reduces the fidelity of the picture to a level appropriate for showing the picture slide-show.
        /// </summary>
        Screen,
    }

    #endregion

    #region PictureContentType

    /// <summary>
    /// Specifies picture content type.
    /// </summary>
    public enum PictureContentType
    {
        /// <summary>
        /// Specifies that picture content type is unknown.
        /// </summary>
        [ContentTypeDescription("image/unknown", null, ShouldCompress = false)]
        Unknown,
        /// <summary>
        /// Specifies picture content type is Png.
        /// </summary>
        [ContentTypeDescription("image/png", ".png",
            ShouldCompress = false)]
        Png,
        /// <summary>
        /// Specifies picture content type is Jpeg.
        /// </summary>
        [ContentTypeDescription("image/jpeg", ".jpg",
            ShouldCompress = false, AlternativeContentType = "image/jpg")]
        Jpeg,
        /// <summary>
        /// Specifies picture content type is Tiff.
        /// </summary>
        [ContentTypeDescription("image/tiff", ".tif",
            ShouldCompress = false, AlternativeContentType = "image/tif")]
        Tiff,
        /// <summary>
        /// Specifies picture content type is Gif.
        /// </summary>
        [ContentTypeDescription("image/gif", ".gif",
            ShouldCompress = false)]
        Gif,
        /// <summary>
        /// Specifies picture content type is Pict.
        /// </summary>
        [ContentTypeDescription("image/pict", ".pic",
            ShouldCompress = true)]
        Pict,
        /// <summary>
        /// Specifies picture content type is Svg.
        /// </summary>
        [ContentTypeDescription("image/svg+xml", ".svg",
            ShouldCompress = true)]
        Svg,
        /// <summary>
        /// Specifies picture content type is Emf.
        /// </summary>
        [ContentTypeDescription("image/x-emf", ".emf",
            ShouldCompress = true, AlternativeContentType = "image/emf")]
        Emf,
    }

    #endregion
}
