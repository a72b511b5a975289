// GemBox.Pdf enums that 002 uses and lacks, copied from 003_GemBox/src/GemBox/Pdf (the same enums, held internal
// there); public here because 002's public API uses them. The enum-name attributes 002 has no class for are left off.
using System;
using System.Reflection;

namespace GemBox.Pdf
{
    // from 003_GemBox/src/GemBox/Pdf/PdfVersion.cs
    public enum PdfVersion
    {
        /// <summary>
        /// Each value is the major version times ten plus the minor one, so 1.7 is 17 and 2.0 is 20,
        /// and comparisons go by version.
        /// </summary>
        PDF_1_0 = 10,

        PDF_1_1 = 11,

        PDF_1_2 = 12,

        PDF_1_3 = 13,

        PDF_1_4 = 14,

        PDF_1_5 = 15,

        PDF_1_6 = 16,

        PDF_1_7 = 17,

        PDF_2_0 = 20
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfCrossReferenceType.cs
    /// <summary>
    /// Picks whether cross references are written as a classic table or as a stream.
    /// </summary>
    public enum PdfCrossReferenceType
    {
        Table,
        Stream
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfTextAlignment.cs
    public enum PdfTextAlignment
    {
        Left,
        Right,
        Center,
        Justify
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfDestinationViewType.cs
    public enum PdfDestinationViewType
    {
        /// <summary>
        /// Each PdfEnumName gives the view name written to the file; the member names are readable
        /// aliases of them.
        /// </summary>
        LeftTopZoom,

        FitPage,

        FitPageHorizontal,

        FitPageVertical,

        FitRectangle,

        FitContent,

        FitContentHorizontal,

        FitContentVertical
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfPageMode.cs
    public enum PdfPageMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfPageBoundaryType.cs
    public enum PdfPageBoundaryType
    {
        MediaBox,

        CropBox,

        BleedBox,

        TrimBox,

        ArtBox
    }

    // from 003_GemBox/src/GemBox/Pdf/PdfAssociatedFileRelationshipType.cs
    public enum PdfAssociatedFileRelationshipType
    {
        /// <summary>
        /// A null enum name means Custom has no fixed name of its own in the file.
        /// </summary>
        Custom,
        Source,
        Data,
        Supplement,
        EncryptedPayload,
        FormData,
        Schema,
        Unspecified
    }
}

namespace GemBox.Pdf.Actions
{
    // from 003_GemBox/src/GemBox/Pdf/Actions/PdfActionType.cs
    public enum PdfActionType
    {
        /// <summary>
        /// Unknown has a null name and stands for any action type not listed.
        /// </summary>
        Unknown,

        GoToPageView,

        OpenFile,

        ReadArticle,

        OpenWebLink,

        PlaySound,

        ShowHideField,

        ExecuteMenuItem,

        /// <summary>
        /// Members with no PdfEnumName are written by their own member name.
        /// </summary>
        SubmitForm,

        ResetForm,

        ImportFormData,

        SetLayerVisibility,

        GoTo3DView,

        RunJavaScript,

        MultimediaOperation
    }
}

namespace GemBox.Pdf.Annotations
{
    // from 003_GemBox/src/GemBox/Pdf/Annotations/PdfAppearanceTrigger.cs
    /// <summary>
    /// Normal, rollover and down appearance states of an annotation.
    /// </summary>
    public enum PdfAppearanceTrigger
    {
        Normal,
        Rollover,
        Down
    }

    // from 003_GemBox/src/GemBox/Pdf/Annotations/PdfHighlightMode.cs
    public enum PdfHighlightMode
    {
        Unknown,

        None,

        Invert,

        Outline,

        Push,

        Toggle
    }

    // from 003_GemBox/src/GemBox/Pdf/Annotations/PdfSoundIcon.cs
    public enum PdfSoundIcon
    {
        Unknown,

        Ear,

        /// <summary>
        /// Microphone and Sound are written as Mic and Speaker.
        /// </summary>
        Microphone,

        Sound
    }
}

namespace GemBox.Pdf.Content
{
    // from 003_GemBox/src/GemBox/Pdf/Content/PdfLineCap.cs
    public enum PdfLineCap
    {
        /// <summary>
        /// Order matches the PDF integer values 0-2 for the J operator.
        /// </summary>
        Butt,
        Round,
        Square
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfLineJoin.cs
    public enum PdfLineJoin
    {
        /// <summary>
        /// Order matches the PDF integer values 0-2 for the j operator.
        /// </summary>
        Miter,
        Round,
        Bevel
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfContentElementType.cs
    public enum PdfContentElementType
    {
        Text,
        Path,
        Image,
        Form,
        Shading,
        Group,
        /// <summary>
        /// Mark covers marked-content points and sequences, as in PdfContentMarkType.
        /// </summary>
        Mark,
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfFillRule.cs
    public enum PdfFillRule
    {
        /// <summary>
        /// Nonzero winding is the PDF default, and even-odd is chosen by the starred operators.
        /// </summary>
        NonzeroWindingNumber,
        EvenOdd
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfFontStretch.cs
    [Obfuscation(Exclude = true)]
    public enum PdfFontStretch
    {
        UltraCondensed = 1,

        ExtraCondensed = 2,

        Condensed = 3,

        SemiCondensed = 4,

        Normal = 5,

        SemiExpanded = 6,

        Expanded = 7,

        ExtraExpanded = 8,

        UltraExpanded = 9
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfFontWeight.cs
    public enum PdfFontWeight
    {
        Thin = 100,

        ExtraLight = 200,

        Light = 300,

        Normal = 400,

        Medium = 500,

        SemiBold = 600,

        Bold = 700,

        ExtraBold = 800,

        Black = 900
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfFontStyle.cs
    public enum PdfFontStyle
    {
        /// <summary>
        /// Oblique slants the regular glyphs, while Italic uses glyphs designed as italic.
        /// </summary>
        Normal,

        Oblique,

        Italic
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfTextWhitespaces.cs
    [Flags]
    public enum PdfTextWhitespaces
    {
        /// <summary>
        /// Flags can be combined, so a check must test each bit on its own.
        /// </summary>
        None = 0x0000,

        Space = 0x0001,

        NewLine = 0x0002,

        Blank = 0x0004
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfTextOrder.cs
    /// <summary>
    /// Defines various text ordering methods available in the library.
    /// </summary>
    public enum PdfTextOrder
    {
        /// <summary>
        /// Text is ordered in order it is specified in PDF content.
        /// Text parts are not ordered in any way.
        /// </summary>
        Content = 0,

        /// <summary>
        /// Text is ordered in order it is specified in PDF content.
        /// Text parts placed on same line are ordered based on their horizontal position.
        /// </summary>
        Reading = 1
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfTextFormattingMode.cs
    public enum PdfTextFormattingMode
    {
        /// <summary>
        /// Default is 0, so an unset value means the default formatting.
        /// </summary>
        Default = 0,
        WPF,
        WPFDisplay,
        HarfBuzz,
    }

    // from 003_GemBox/src/GemBox/Pdf/Content/PdfFontEmbeddingRights.cs
    [Flags]
    public enum PdfFontEmbeddingRights
    {
        /// <summary>
        /// Permitted to use the font for viewing and creating documents.
        /// Embedding and extracting is allowed without any legal restrictions.
        /// </summary>
        Installable = 0x0000,

        /// <summary>
        /// No subsetting is allowed.
        /// </summary>
        NoSubsetting = 0x0100,

        /// <summary>
        /// Only bitmaps may be embedded.
        /// </summary>
        BitmapsOnly = 0x0200,

        /// <summary>
        /// Permitted to preview and print the document, contained
        /// in file that contains font program with embedding rights.
        /// </summary>
        PreviewAndPrint = 0x0004,

        /// <summary>
        /// The font may be embedded. The document may be opened with the application, and may
        /// modify and save it, but do not permit creation of new document.
        /// </summary>
        Editable = 0x0008,

        /// <summary>
        /// The font must not be embedded, modified or exchanged
        /// without permission from its legal owner.
        /// </summary>
        RestrictedLicense = 0x0002,
    }
}

namespace GemBox.Pdf.Content.Marked
{
    // from 003_GemBox/src/GemBox/Pdf/Content/Marked/PdfContentMarkType.cs
    public enum PdfContentMarkType
    {
        /// <summary>
        /// Start and End pair up as BMC/BDC and EMC, while Point is MP or DP.
        /// </summary>
        Start,
        End,
        Point
    }
}

// The two enums below are in no other folder; their members are the ones their callers name.
namespace GemBox.Pdf
{
    // Its values are cast to and from RenderBackend (Enums.cs: Default 0, WPF 1, Skia 2, Internal 3), so they match it;
    // RichEdit is named by XpsSaveOptions, which rejects it.
    public enum RenderingMode
    {
        Default = 0,
        WPF = 1,
        Skia = 2,
        Internal = 3,
        RichEdit = 4
    }
}

namespace GemBox.Pdf.Functions
{
    // The PostScript calculator error names that PdfPostScriptCalculator reports.
    public enum PdfPostScriptCalculatorErrorType
    {
        rangecheck,
        stackoverflow,
        stackunderflow,
        syntaxerror,
        typecheck,
        undefinedresult,
        unregistered
    }
}

namespace GemBox.Pdf.Objects
{
    // The basic PDF object kinds that PdfBasicObject.ObjectType reports; the members are the ones its callers name.
    public enum PdfBasicObjectType
    {
        Null,
        Boolean,
        Number,
        String,
        Name,
        Array,
        Dictionary,
        Stream,
        IndirectObject
    }
}
