#pragma warning disable CS1591

using System;
using System.ComponentModel;
using GemBox.Xml;

namespace GemBox.Presentation
{
    /// <summary>
    /// Specifies paper orientation.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Presentation is landscape oriented.
        /// </summary>
        Landscape,
        /// <summary>
        /// Presentation is portrait oriented.
        /// </summary>
        Portrait,
    }

    /// <summary>
    /// Specifies the type of Placeholder.
    /// </summary>
    public enum PlaceholderType
    {
        /// <summary>
        /// Specifies content placeholder
        /// </summary>
        [Description("Content Placeholder")]
        [XEnum("obj")]
        Content,
        /// <summary>
        /// Specifies picture placeholder
        /// </summary>
        [Description("Picture Placeholder")]
        [XEnum("pic")]
        Picture,
        /// <summary>
        /// Specifies clipart placeholder
        /// </summary>
        [Description("ClipArt Placeholder")]
        [XEnum("clipArt")]
        ClipArt,
        /// <summary>
        /// Specifies media placeholder
        /// </summary>
        [Description("Media Placeholder")]
        [XEnum("media")]
        Media,
        /// <summary>
        /// Specifies table placeholder
        /// </summary>
        [Description("Table Placeholder")]
        [XEnum("tbl")]
        Table,
        /// <summary>
        /// Specifies chart placeholder
        /// </summary>
        [Description("Chart Placeholder")]
        [XEnum("chart")]
        Chart,
        /// <summary>
        /// Specifies smart art placeholder
        /// </summary>
        [Description("SmartArt Placeholder")]
        [XEnum("dgm")]
        SmartArt,
        /// <summary>
        /// Specifies centered title.
        /// </summary>
        [Description("Centered Title")]
        [XEnum("ctrTitle")]
        CenteredTitle,
        /// <summary>
        /// Specifies subtitle.
        /// </summary>
        [Description("Subtitle")]
        [XEnum("subTitle")]
        Subtitle,
        /// <summary>
        /// Specifies title.
        /// </summary>
        [Description("Title")]
        [XEnum("title")]
        Title,
        /// <summary>
        /// Specifies text placeholder.
        /// </summary>
        [Description("Text Placeholder")]
        [XEnum("body")]
        Text,
        /// <summary>
        /// Specifies date placeholder.
        /// </summary>
        [Description("Date Placeholder")]
        [XEnum("dt")]
        Date,
        /// <summary>
        /// Specifies footer placeholder.
        /// </summary>
        [Description("Footer Placeholder")]
        [XEnum("ftr")]
        Footer,
        /// <summary>
        /// Specifies slide number placeholder.
        /// </summary>
        [Description("Slide Number Placeholder")]
        [XEnum("sldNum")]
        SlideNumber,
        /// <summary>
        /// Specifies header placeholder.
        /// </summary>
        [Description("Header Placeholder")]
        [XEnum("hdr")]
        Header,
        /// <summary>
        /// Specifies the slide image placeholder.
        /// </summary>
        [Description("Slide Image Placeholder")]
        [XEnum("sldImg")]
        SlideImage,
    }

    /// <summary>
    /// Specifies presentation type.
    /// </summary>
    public enum PowerPointPresentationType
    {
        /// <summary>
        /// Presentation type.
        /// </summary>
        Presentation,
        /// <summary>
        /// Show type.
        /// </summary>
        Show,
        /// <summary>
        /// Template type.
        /// </summary>
        Template,
    }

    /// <summary>
    /// Specifies date & time format.
    /// </summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// Undefined date & time format.
        /// </summary>
        Undefined,

        /// <summary>
        /// Date format: <c>05/15/2012</c>
        /// </summary>
        DateTime1,
        /// <summary>
        /// Date format: <c>Tuesday, May 15, 2012</c>
        /// </summary>
        DateTime2,
        /// <summary>
        /// Date format: <c>2012-05-15</c>
        /// </summary>
        DateTime3,
        /// <summary>
        /// Date format: <c>May 15, 2012</c>
        /// </summary>
        DateTime4,
        /// <summary>
        /// Date format: <c>15-May-12</c>
        /// </summary>
        DateTime5,
        /// <summary>
        /// Date format: <c>15 May 2012</c>
        /// </summary>
        DateTime6,
        /// <summary>
        /// Date format: <c>May-12</c>
        /// </summary>
        DateTime7,
        /// <summary>
        /// Date format: <c>12:15 AM</c>
        /// </summary>
        DateTime8,
        /// <summary>
        /// Date format: <c>12:15:45 AM</c>
        /// </summary>
        DateTime9,
        /// <summary>
        /// Date format: <c>13:15</c>
        /// </summary>
        DateTime10,
        /// <summary>
        /// Date format: <c>13:15:45</c>
        /// </summary>
        DateTime11,
        /// <summary>
        /// Date format: <c>15/05/2012</c>
        /// </summary>
        DateTime12,
        /// <summary>
        /// Date format: <c>15-May-2012</c>
        /// </summary>
        DateTime13,
    }

    /// <summary>
    /// Specifies flags for locking the drawing.
    /// </summary>
    [Flags]
    public enum DrawingLocks
    {
        /// <summary>
        /// Specifies no lock.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies the lock that applies to the selection of the drawing.
        /// </summary>
        Selection = 0x1,
        /// <summary>
        /// Specifies the lock that applies to the grouping of the drawings.
        /// </summary>
        Grouping = 0x2,
        /// <summary>
        /// Specifies the lock that applies to the position of the drawing.
        /// </summary>
        Position = 0x4,
        /// <summary>
        /// Specifies the lock that applies to the size of the drawing.
        /// </summary>
        Size = 0x8,
        /// <summary>
        /// Specifies the lock that applies to the aspect ratio of the drawing.
        /// </summary>
        AspectRatio = 0x10,
        /// <summary>
        /// Specifies the lock that applies to the rotation of the drawing.
        /// </summary>
        Rotation = 0x20,
        /// <summary>
        /// Specifies the lock that applies to the shape type of the drawing.
        /// </summary>
        ShapeType = 0x40,
        /// <summary>
        /// Specifies the lock that applies to the position of the adjust handles of the drawing.
        /// </summary>
        AdjustHandles = 0x80,
        /// <summary>
        /// Specifies the lock that applies to the vertex points of the drawing.
        /// </summary>
        ShapePoints = 0x100,
        /// <summary>
        /// Specifies the lock that applies to the start and end arrowheads of the connector.
        /// </summary>
        Arrowheads = 0x200,
        /// <summary>
        /// Specifies the lock that applies to text editing of the drawing.
        /// </summary>
        Text = 0x400,
        /// <summary>
        /// Specifies the lock that applies to the use of cropping tool of the drawing.
        /// </summary>
        Cropping = 0x800,
        /// <summary>
        /// Specifies the lock that applies to the ungrouping of the drawings.
        /// </summary>
        Ungrouping = 0x1000,
        /// <summary>
        /// Specifies the lock that applies to the selection of the descendant drawing that is a member of the group.
        /// </summary>
        DescendantSelection = 0x2000,
    }

    /// <summary>
    /// Specifies the action taken when the free usage limit is reached.
    /// </summary>
    public enum FreeLimitReachedAction
    {
        /// <summary>
        /// An exception is thrown.
        /// </summary>
        ThrowException,
        /// <summary>
        /// Processing stops.
        /// </summary>
        Stop,
        /// <summary>
        /// Processing continues in trial mode.
        /// </summary>
        ContinueAsTrial,
    }

    /// <summary>
    /// Specifies horizontal alignment of text.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Left alignment.
        /// </summary>
        [XEnum("l")]
        Left,
        /// <summary>
        /// Center alignment.
        /// </summary>
        [XEnum("ctr")]
        Center,
        /// <summary>
        /// Right alignment.
        /// </summary>
        [XEnum("r")]
        Right,
        /// <summary>
        /// Justified alignment.
        /// </summary>
        [XEnum("just")]
        Justify,
        /// <summary>
        /// Distributed alignment.
        /// </summary>
        [XEnum("dist")]
        Distributed,
        /// <summary>
        /// Low justified alignment.
        /// </summary>
        [XEnum("justLow")]
        JustifyLow,
        /// <summary>
        /// Thai distributed alignment.
        /// </summary>
        [XEnum("thaiDist")]
        DistributedThai,
    }

    /// <summary>
    /// Specifies image save format.
    /// </summary>
    public enum ImageSaveFormat
    {
        /// <summary>
        /// Bitmap format.
        /// </summary>
        Bmp,
        /// <summary>
        /// Gif format.
        /// </summary>
        Gif,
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
        /// Windows Media Photo format.
        /// </summary>
        Wmp,
        /// <summary>
        /// SVG format.
        /// </summary>
        Svg,
        /// <summary>
        /// Enhanced metafile format.
        /// </summary>
        Emf,
    }

    /// <summary>
    /// Specifies length unit.
    /// </summary>
    public enum LengthUnit
    {
        /// <summary>
        /// Point.
        /// </summary>
        Point = 2,
        /// <summary>
        /// Millimeter.
        /// </summary>
        Millimeter = 4,
        /// <summary>
        /// Pica.
        /// </summary>
        Pica = 5,
        /// <summary>
        /// Centimeter.
        /// </summary>
        Centimeter = 6,
        /// <summary>
        /// Inch.
        /// </summary>
        Inch = 7,
        /// <summary>
        /// Pixel.
        /// </summary>
        Pixel = 3,
    }

    /// <summary>
    /// Specifies how an embedded or linked object is updated.
    /// </summary>
    public enum OleUpdateMode
    {
        /// <summary>
        /// The object is always updated.
        /// </summary>
        Always = 1,
        /// <summary>
        /// The object is updated on call.
        /// </summary>
        OnCall = 3,
    }

    /// <summary>
    /// Specifies PDF conformance level.
    /// </summary>
    public enum PdfConformanceLevel
    {
        /// <summary>
        /// No conformance level.
        /// </summary>
        None = 0,
        /// <summary>
        /// PDF/A-1a.
        /// </summary>
        PdfA1a = 16641,
        /// <summary>
        /// PDF/A-1b.
        /// </summary>
        PdfA1b = 16897,
        /// <summary>
        /// PDF/A-2a.
        /// </summary>
        PdfA2a = 16642,
        /// <summary>
        /// PDF/A-2b.
        /// </summary>
        PdfA2b = 16898,
        /// <summary>
        /// PDF/A-2u.
        /// </summary>
        PdfA2u = 21762,
        /// <summary>
        /// PDF/A-3a.
        /// </summary>
        PdfA3a = 16643,
        /// <summary>
        /// PDF/A-3b.
        /// </summary>
        PdfA3b = 16899,
        /// <summary>
        /// PDF/A-3u.
        /// </summary>
        PdfA3u = 21763,
    }

    /// <summary>
    /// Specifies flags for PDF document permissions.
    /// </summary>
    [Flags]
    public enum PdfPermissions
    {
        /// <summary>
        /// No permissions.
        /// </summary>
        None = 0,
        /// <summary>
        /// Printing is allowed.
        /// </summary>
        Printing = 0x2,
        /// <summary>
        /// High resolution printing is allowed.
        /// </summary>
        HighResolutionPrinting = 0x6,
        /// <summary>
        /// Changing the document is allowed.
        /// </summary>
        ChangingTheDocument = 0x8,
        /// <summary>
        /// Content copying is allowed.
        /// </summary>
        ContentCopying = 0x10,
        /// <summary>
        /// Content accessibility is enabled.
        /// </summary>
        ContentAccessibilityEnabled = 0x20,
        /// <summary>
        /// Document assembly is allowed.
        /// </summary>
        DocumentAssembly = 0x40,
        /// <summary>
        /// Modifying annotations is allowed.
        /// </summary>
        ModifyAnnotations = 0x80,
        /// <summary>
        /// All permissions.
        /// </summary>
        All = 0xFE,
    }

    /// <summary>
    /// Specifies PDF version.
    /// </summary>
    public enum PdfVersion
    {
        /// <summary>
        /// PDF 1.0
        /// </summary>
        PDF_1_0 = 10,
        /// <summary>
        /// PDF 1.1
        /// </summary>
        PDF_1_1 = 11,
        /// <summary>
        /// PDF 1.2
        /// </summary>
        PDF_1_2 = 12,
        /// <summary>
        /// PDF 1.3
        /// </summary>
        PDF_1_3 = 13,
        /// <summary>
        /// PDF 1.4
        /// </summary>
        PDF_1_4 = 14,
        /// <summary>
        /// PDF 1.5
        /// </summary>
        PDF_1_5 = 15,
        /// <summary>
        /// PDF 1.6
        /// </summary>
        PDF_1_6 = 16,
        /// <summary>
        /// PDF 1.7
        /// </summary>
        PDF_1_7 = 17,
        /// <summary>
        /// PDF 2.0
        /// </summary>
        PDF_2_0 = 20,
    }

    /// <summary>
    /// Specifies pixel format of an image.
    /// </summary>
    public enum PixelFormat
    {
        /// <summary>
        /// Default pixel format.
        /// </summary>
        Default,
        /// <summary>
        /// Bgr101010
        /// </summary>
        Bgr101010,
        /// <summary>
        /// Bgr24
        /// </summary>
        Bgr24,
        /// <summary>
        /// Bgr32
        /// </summary>
        Bgr32,
        /// <summary>
        /// Bgr555
        /// </summary>
        Bgr555,
        /// <summary>
        /// Bgr565
        /// </summary>
        Bgr565,
        /// <summary>
        /// Bgra32
        /// </summary>
        Bgra32,
        /// <summary>
        /// BlackWhite
        /// </summary>
        BlackWhite,
        /// <summary>
        /// Cmyk32
        /// </summary>
        Cmyk32,
        /// <summary>
        /// Gray16
        /// </summary>
        Gray16,
        /// <summary>
        /// Gray2
        /// </summary>
        Gray2,
        /// <summary>
        /// Gray32Float
        /// </summary>
        Gray32Float,
        /// <summary>
        /// Gray4
        /// </summary>
        Gray4,
        /// <summary>
        /// Gray8
        /// </summary>
        Gray8,
        /// <summary>
        /// Pbgra32
        /// </summary>
        Pbgra32,
        /// <summary>
        /// Prgba128Float
        /// </summary>
        Prgba128Float,
        /// <summary>
        /// Prgba64
        /// </summary>
        Prgba64,
        /// <summary>
        /// Rgb128Float
        /// </summary>
        Rgb128Float,
        /// <summary>
        /// Rgb24
        /// </summary>
        Rgb24,
        /// <summary>
        /// Rgb48
        /// </summary>
        Rgb48,
        /// <summary>
        /// Rgba128Float
        /// </summary>
        Rgba128Float,
        /// <summary>
        /// Rgba64
        /// </summary>
        Rgba64,
    }

    /// <summary>
    /// Specifies alignment within a rectangle.
    /// </summary>
    public enum RectangleAlignment
    {
        /// <summary>
        /// Center
        /// </summary>
        Center,
        /// <summary>
        /// Top
        /// </summary>
        Top,
        /// <summary>
        /// Bottom
        /// </summary>
        Bottom,
        /// <summary>
        /// Left
        /// </summary>
        Left,
        /// <summary>
        /// Right
        /// </summary>
        Right,
        /// <summary>
        /// TopLeft
        /// </summary>
        TopLeft,
        /// <summary>
        /// TopRight
        /// </summary>
        TopRight,
        /// <summary>
        /// BottomLeft
        /// </summary>
        BottomLeft,
        /// <summary>
        /// BottomRight
        /// </summary>
        BottomRight,
    }
}
