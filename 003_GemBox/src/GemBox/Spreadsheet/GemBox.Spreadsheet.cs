/*
 * Declares the library's shared internal vocabulary. It contains enumerations that name image,
 * font, color, annotation, drawing and cell-formatting choices, plus small interfaces for binary
 * reading, string encoding, value access and export settings. Nothing here has behavior: each enum
 * fixes a set of numeric values and sometimes attaches ValueLabel, XEnum or Description metadata,
 * and each interface fixes a contract for other types to implement. Most enums number their
 * members implicitly from zero, so inserting or reordering a member shifts every later value
 * wherever values are stored, compared or cast from integers.
 */
using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;
 
namespace GemBox.Spreadsheet
{
    // ========================================
    // Enums
    // ========================================
    internal enum AnnotationKind : int
    {
        /// <summary>
        /// Members are numbered implicitly from 0, so TextBox is 1 and StampImage is 19. A
        /// ValueLabel pairs a member with different text, such as CrossOut with "StrikeOut", and
        /// Unknown carries a null label. Members without the attribute carry no alternate text.
        /// </summary>
        [ValueLabel(null, false)] Unknown,
        [ValueLabel("FreeText", false)] TextBox,
        [ValueLabel("FreeTextCallout", false)] TextCallout,
        /// <summary>
        /// TextComment has the value 3, the same number TextTypewriterAnnotation.TextComment
        /// declares explicitly. A cast between the two enums therefore lands on this member,
        /// although the two labels differ in the case of one letter.
        /// </summary>
        [ValueLabel("FreeTextTypeWriter", false)] TextComment,
        Line,
        LineArrow,
        LineDimension,
        Polygon,
        PolygonCloud,
        PolygonDimension,
        PolyLine,
        PolyLineDimension,
        Underline,
        [ValueLabel("StrikeOut", false)] CrossOut,
        [ValueLabel("StrikeOutTextEdit", false)] CrossOutTextEdit,
        Caret,
        [ValueLabel("Replace", false)] CaretReplace,
        Stamp,
        StampSnapshot,
        StampImage
    }
#pragma warning disable format

    /// <summary>
    /// Values run implicitly from Emu = 0 to CharacterWidth = 11, so the three obsolete members
    /// still occupy 9, 10 and 11 and must stay last to keep the earlier numbers stable.
    /// </summary>
    internal enum MeasureUnit2 : int
    {
        Emu,
        Twip,
        Point,
        Pixel,
        Millimeter,
        Pica,
        Centimeter,
        Inch,
        DevicePixel,
        /// <summary>
        /// Any code that names these members gets a compiler warning carrying this message. The
        /// members remain valid values for existing casts and comparisons.
        /// </summary>
        [Obsolete("Use GemBox.Spreadsheet column width methods instead.")] ZeroCharacterWidth256thPart,
        [Obsolete("Use GemBox.Spreadsheet column width methods instead.")] ZeroCharacterWidth,
        [Obsolete("Use GemBox.Spreadsheet column width methods instead.")] CharacterWidth
    }

    internal enum GradientSpread : int
    {
        Pad,
        Reflect,
        Repeat
    }

    /// <summary>
    /// Backed by uint, so no member can be negative. Unknown is 0, which is also
    /// default(Illuminant) for an unset field.
    /// </summary>
    internal enum Illuminant : uint
    {
        Unknown,
        D50,
        D65,
        D93,
        F2,
        D55,
        A,
        EquiPowerE,
        F8
    }

    internal enum VerticalAlignment4 : int
    {
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// The byte backing lets each opcode fit in one byte. None is 3, not 0, so a zeroed byte reads
    /// as Literal.
    /// </summary>
    internal enum LzOpcode : byte
    {
        Literal,
        CacheIdx,
        Copy,
        None
    }

    internal enum ColorPrimaries : ushort
    {
        Unknown,
        ItuRBt709,
        SmpteRp145,
        EbuTech3213E,
        P22
    }

    internal enum CompressionType : int
    {
        None,
        PackBits,
        Deflate,
        Lzw,
        T4,
        T6,
        HuffmanRle,
        Jpeg
    }

    internal enum PredictorMode : byte
    {
        Direct,
        Spatial,
        SubGreen,
        SpatialSubGreen,
        Palette,
        PaletteAndSpatial,
        NumEntropyIx
    }

    internal enum EmbeddingKind : int
    {
        Glyphs,
        EmbeddedObject
    }

    internal enum ResultStatus : int
    {
        NotSupported,
        NotAvailable,
        Error,
        Success
    }

    internal enum BackgroundMode : int
    {
        Black,
        Transparent,
        FirstColorOfPalette
    }

    internal enum PointLocation : int
    {
        Inside,
        Outside,
        OnEdge
    }

    internal enum AssignmentSource : int
    {
        LeftAssigned,
        RightAssigned,
        ColorAssigned,
        ParentAssigned,
        ValueAssigned
    }

    internal enum SortMode : int
    {
        Full,
        IgnoreString,
        NumbersOnly,
        NumbersOnlyZero
    }

    internal enum ProfileDataType : int
    {
        DateTime,
        Float32,
        Position,
        Response16,
        S15Fixed16,
        U16Fixed16,
        U1Fixed15,
        U8Fixed8,
        UInt16,
        UInt32,
        UInt64,
        UInt8,
        Xyz,
        Ascii
    }

    /// <summary>
    /// Values are explicit and non-contiguous, from 12 through 124. An integer cast to this type
    /// matches a named member only for one of these eight numbers; any other number, including 0,
    /// gives an unnamed value.
    /// </summary>
    internal enum HeaderVersion : int
    {
        WinVersion2 = 12,
        Os2Version2Short = 16,
        WinVersion3 = 40,
        AdobeVersion3 = 52,
        AdobeVersion3WithAlpha = 56,
        Os2Version2 = 64,
        WinVersion4 = 108,
        WinVersion5 = 124
    }

    internal enum FillRule3 : int
    {
        EvenOdd,
        Nonzero
    }

    internal enum CopyDepth : int
    {
        None,
        Shallow,
        Deep
    }

    internal enum UnicodeVersion : ushort
    {
        Unicode1,
        Unicode11,
        ISO10646,
        Unicode2,
        Unicode2Plus,
        UnicodeVariationSequences,
        UnicodeFull
    }

    internal enum TextTypewriterAnnotation : int
    {
        /// <summary>
        /// Explicitly set to 3 so the number lines up with AnnotationKind.TextComment, which is the
        /// fourth implicit member there.
        /// </summary>
        [ValueLabel("FreeTextTypewriter", false)] TextComment = 3
    }

    internal enum XRefEntryType : byte
    {
        Undefined,
        Free,
        Table,
        Stream
    }

    [Flags]
    internal enum AxisFlags : int
    {
        /// <summary>
        /// Both is Horizontal | Vertical = 1 | 2 = 3, so testing (value &amp; Horizontal) != 0 is
        /// true for Both as well.
        /// </summary>
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = Horizontal | Vertical
    }

    internal enum BitOrder : ushort
    {
        /// <summary>
        /// There is no zero member, so default(BitOrder) and any zeroed field hold 0, which matches
        /// neither name.
        /// </summary>
        MostSignificantBitFirst = 1,
        LeastSignificantBitFirst = 2
    }

    internal enum Anchor3 : int
    {
        Undefined,
        Left,
        Right,
        Center,
        Top,
        Bottom,
        Inside,
        Outside,
    }

    internal enum GradientType : int
    {
        [XEnum("")] Linear,
        [XEnum("circle")] Radial,
        [XEnum("rect")] Rectangular,
        [XEnum("shape")] Path
    }

    internal enum TransformKind : int
    {
        Identity,
        Translation,
        Scaling,
        TranslationScaling,
        Unknown
    }

    internal enum ProfileSignature : int
    {
        /// <summary>
        /// Both members carry large explicit constants and no member is 0, so an unset value equals
        /// no name here.
        /// </summary>
        LCS_PROFILE_LINKED = 1279872587,
        LCS_PROFILE_EMBEDDED = 1296188740
    }

    internal enum TextAlignment3 : int
    {
        Left,
        Center,
        Right
    }

    internal enum JpegBoxType : int
    {
        /// <summary>
        /// Each value packs four ASCII characters big-endian, first character in the top byte. For
        /// example, ftyp is 'f' &lt;&lt; 24 | 't' &lt;&lt; 16 | 'y' &lt;&lt; 8 | 'p' = 0x66
        /// &lt;&lt; 24 | 0x74 &lt;&lt; 16 | 0x79 &lt;&lt; 8 | 0x70 = 0x66747970. Codes shorter than
        /// four letters are padded with spaces, as in jP, res and xml.
        /// </summary>
        [Description("JPEG 2000 Signature box (required)")] jP = 'j' << 24 | 'P' << 16 | ' ' << 8 | ' ',
        [Description("File Type box (required)")] ftyp = 'f' << 24 | 't' << 16 | 'y' << 8 | 'p',
        [Description("JP2 Header box (required superbox)")] jp2h = 'j' << 24 | 'p' << 16 | '2' << 8 | 'h',
        [Description("Image Header box (required)")] ihdr = 'i' << 24 | 'h' << 16 | 'd' << 8 | 'r',
        [Description("Bits Per Component box")] bpcc = 'b' << 24 | 'p' << 16 | 'c' << 8 | 'c',
        [Description("Colour Specification box (required)")] colr = 'c' << 24 | 'o' << 16 | 'l' << 8 | 'r',
        [Description("Palette box")] pclr = 'p' << 24 | 'c' << 16 | 'l' << 8 | 'r',
        [Description("Component Mapping box")] cmap = 'c' << 24 | 'm' << 16 | 'a' << 8 | 'p',
        [Description("Channel Definition box")] cdef = 'c' << 24 | 'd' << 16 | 'e' << 8 | 'f',
        [Description("Resolution box (superbox)")] res = 'r' << 24 | 'e' << 16 | 's' << 8 | ' ',
        [Description("Capture Resolution box")] resc = 'r' << 24 | 'e' << 16 | 's' << 8 | 'c',
        [Description("Default Display Resolution box")] resd = 'r' << 24 | 'e' << 16 | 's' << 8 | 'd',
        [Description("Contiguous Codestream box (required)")] jp2c = 'j' << 24 | 'p' << 16 | '2' << 8 | 'c',
        [Description("Intellectual Property box")] jp2i = 'j' << 24 | 'p' << 16 | '2' << 8 | 'i',
        [Description("XML box")] xml = 'x' << 24 | 'm' << 16 | 'l' << 8 | ' ',
        [Description("UUID box")] uuid = 'u' << 24 | 'u' << 16 | 'i' << 8 | 'd',
        [Description("UUID Info box (superbox)")] uinf = 'u' << 24 | 'i' << 16 | 'n' << 8 | 'f',
        [Description("UUID List box")] ulst = 'u' << 24 | 'l' << 16 | 's' << 8 | 't',
        [Description("URL box")] url = 'u' << 24 | 'r' << 16 | 'l' << 8 | ' ',
        [Description("JPX Reader Requirements box (required)")] rreq = 'r' << 24 | 'r' << 16 | 'e' << 8 | 'q',
        [Description("JPX Codestream Header box (superbox)")] jpch = 'j' << 24 | 'p' << 16 | 'c' << 8 | 'h',
        [Description("JPX Compositing Layer Header box (superbox)")] jplh = 'j' << 24 | 'p' << 16 | 'l' << 8 | 'h',
        [Description("JPX Colour Group box (superbox)")] cgrp = 'c' << 24 | 'g' << 16 | 'r' << 8 | 'p',
        [Description("JPX Opacity box")] opct = 'o' << 24 | 'p' << 16 | 'c' << 8 | 't',
        [Description("JPX Codestream Registration box")] creg = 'c' << 24 | 'r' << 16 | 'e' << 8 | 'g',
        [Description("JPX Data Reference box")] dtbl = 'd' << 24 | 't' << 16 | 'b' << 8 | 'l',
        [Description("JPX Fragment Table box")] ftbl = 'f' << 24 | 't' << 16 | 'b' << 8 | 'l',
        [Description("JPX Fragment List box")] flst = 'f' << 24 | 'l' << 16 | 's' << 8 | 't',
        [Description("JPX Cross-Reference box")] cref = 'c' << 24 | 'r' << 16 | 'e' << 8 | 'f',
        [Description("JPX Media Data box")] mdat = 'm' << 24 | 'd' << 16 | 'a' << 8 | 't',
        [Description("JPX Composition box (superbox)")] comp = 'c' << 24 | 'o' << 16 | 'm' << 8 | 'p',
        [Description("JPX Composition Options box")] copt = 'c' << 24 | 'o' << 16 | 'p' << 8 | 't',
        [Description("JPX Instruction Set box")] inst = 'i' << 24 | 'n' << 16 | 's' << 8 | 't',
        [Description("JPX Association box (superbox)")] asoc = 'a' << 24 | 's' << 16 | 'o' << 8 | 'c',
        [Description("JPX Number List box")] nlst = 'n' << 24 | 'l' << 16 | 's' << 8 | 't',
        [Description("JPX Label box")] lbl = 'l' << 24 | 'b' << 16 | 'l' << 8 | ' ',
        [Description("JPX Binary Filter box")] bfil = 'b' << 24 | 'f' << 16 | 'i' << 8 | 'l',
        [Description("JPX Desired Reproductions box (superbox)")] drep = 'd' << 24 | 'r' << 16 | 'e' << 8 | 'p',
        [Description("JPX Graphics Technology Standard Output box")] gtso = 'g' << 24 | 't' << 16 | 's' << 8 | 'o',
        [Description("JPX ROI Description box")] roid = 'r' << 24 | 'o' << 16 | 'i' << 8 | 'd',
        [Description("JPX Digital Signature box")] chck = 'c' << 24 | 'h' << 16 | 'c' << 8 | 'k',
        [Description("JPX MPEG-7 Binary box")] mp7b = 'm' << 24 | 'p' << 16 | '7' << 8 | 'b',
        [Description("JPX Free box")] free = 'f' << 24 | 'r' << 16 | 'e' << 8 | 'e',
        [Description("JPX Pixel Format box")] pxfm = 'p' << 24 | 'x' << 16 | 'f' << 8 | 'm',
        [Description("JPX Compositing Layer Extensions box")] jclx = 'j' << 24 | 'c' << 16 | 'l' << 8 | 'x',
        [Description("JPX Compositing Layer Extensions Info box")] jlxi = 'j' << 24 | 'l' << 16 | 'x' << 8 | 'i',
        [Description("JPX Multiple Codestream box")] j2cx = 'j' << 24 | '2' << 16 | 'c' << 8 | 'x',
        [Description("JPX Multiple Codestream Info box")] j2ci = 'j' << 24 | '2' << 16 | 'c' << 8 | 'i',
        [Description("JPX Grouping box")] grp = 'g' << 24 | 'r' << 16 | 'p' << 8 | ' ',
        [Description("JPX Decomposed XML box")] dxml = 'x' << 24 | 'm' << 16 | 'l' << 8 | 'd',
        [Description("JPX XML Header box")] hxml = 'x' << 24 | 'm' << 16 | 'l' << 8 | 'h'
    }

    internal enum LineCap2 : int
    {
        Butt,
        Round,
        Square
    }

    internal enum ConditionOperator : byte
    {
        NoComparison,
        Between,
        NotBetween,
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual
    }

    internal enum AnchorPoint : int
    {
        Start,
        End,
        Point
    }

    internal enum PixelFormat3 : short
    {
        /// <summary>
        /// The value equals the number in each name, 24 or 32. There is no zero member, so
        /// default(PixelFormat3) is unnamed.
        /// </summary>
        Pixel24 = 24,
        Pixel32 = 32
    }

    internal enum ColorMatrix : int
    {
        Rec709,
        Rec601
    }

    internal enum HitTestMode : int
    {
        IsOn,
        IsInside,
        IsOutside
    }

    internal enum SampleType : int
    {
        Float,
        UInt8,
        UInt16
    }

    internal enum RelationshipKind : int
    {
        Image,
        StyleSheet,
        Html
    }

    internal enum AnnotationIcon : int
    {
        [ValueLabel(null, false)] Unknown,
        [ValueLabel("Check", false)] Checkmark,
        [ValueLabel("Checkmark", false)] InsertTextCheckmark,
        Circle,
        Comment,
        Cross,
        CrossHairs,
        Help,
        [ValueLabel("Insert", false)] InsertText,
        Key,
        NewParagraph,
        [ValueLabel("Note", false)] TextNote,
        Paragraph,
        RightArrow,
        RightPointer,
        Star,
        UpArrow,
        UpLeftArrow
    }

    internal enum ChromaChannel : int
    {
        Luminance,
        Chrominance
    }

    internal enum ConnectorEdge : int
    {
        None,
        Edge1,
        Edge2,
        Edge3
    }

    internal enum ErrorAction : int
    {
        Execute,
        Postpone,
        Report,
        Skip
    }

    internal enum ComplianceMode : int
    {
        /// <summary>
        /// Numbering starts at 1, so a zeroed ComplianceMode matches neither member.
        /// </summary>
        GM_COMPATIBLE = 1,
        GM_ADVANCED = 2
    }

    internal enum MemberKinds : int
    {
        None = 0,
        PublicParameterlessConstructor = 1,
        /// <summary>
        /// The value 3 is 1 | 2, so PublicConstructors includes the PublicParameterlessConstructor
        /// bit. Testing (value &amp; PublicParameterlessConstructor) != 0 is true for both. The
        /// type has no [Flags] attribute, but C# still allows |, &amp; and ~ on it; for example
        /// PublicMethods | PublicFields = 8 | 32 = 40.
        /// </summary>
        PublicConstructors = 3,
        NonPublicConstructors = 4,
        PublicMethods = 8,
        NonPublicMethods = 16,
        PublicFields = 32,
        NonPublicFields = 64,
        PublicNestedTypes = 128,
        NonPublicNestedTypes = 256,
        PublicProperties = 512,
        NonPublicProperties = 1024,
        PublicEvents = 2048,
        NonPublicEvents = 4096,
        Interfaces = 8192,
        /// <summary>
        /// In two's complement, -1 has every bit set, so All contains every member above as well as
        /// any bit no member names.
        /// </summary>
        All = -1
    }

    [Flags]
    internal enum ScriptPosition3 : int
    {
        /// <summary>
        /// Subscript | Superscript = 3 is a legal value with no name of its own. With [Flags],
        /// ToString renders it as "Subscript, Superscript".
        /// </summary>
        None = 0,
        Subscript = 1,
        Superscript = 2
    }

    internal enum CfbSectorType : int
    {
        Normal,
        Mini,
        FAT,
        DIFAT,
        RangeLockSector,
        Directory
    }

    internal enum FormattingOptions : int
    {
        None,
        DisableFormatting
    }

    internal enum ArrowHead : int
    {
        Arrow,
        Diamond,
        Oval,
        Stealth,
        Triangle
    }

    internal enum Severity : int
    {
        [XEnum("none")] None,
        [XEnum("minor")] Minor,
        [XEnum("major")] Major
    }

    internal enum BorderSide3 : int
    {
        Bottom,
        Left,
        Top,
        Right
    }

    internal enum PaintOperation : int
    {
        Fill,
        Stroke,
        FillStroke,
        /// <summary>
        /// None sits at 3, in the middle of the list, so default(PaintOperation) is Fill, not None.
        /// A zeroed value therefore means fill.
        /// </summary>
        None,
        FillClip,
        StrokeClip,
        FillStrokeClip,
        Clip
    }

    internal enum ColorSpaceKind2 : int
    {
        [ValueLabel(null, false)] Unknown,
        Identity,
        StdCF
    }

    internal enum SignatureKind : int
    {
        [ValueLabel(null, false)] Unknown,
        DocMDP,
        FieldMDP,
        UR,
        UR3,
        Identity
    }

    internal enum FaxOptions : uint
    {
        None,
        /// <summary>
        /// Each option takes one bit: 1, 2 and 4. They combine with |; for example
        /// TwoDimensionalCoding | EolPadding = 5. The type lacks [Flags], so such combinations
        /// print as plain numbers.
        /// </summary>
        TwoDimensionalCoding = (1u << 0),
        UncompressedMode = (1u << 1),
        EolPadding = (1u << 2)
    }

    internal enum CellPartFlags : int
    {
        None = 0,
        Number = 1,
        Alignment = 2,
        Font = 4,
        Border = 8,
        Fill = 16,
        Protection = 32,
        /// <summary>
        /// All is 1 + 2 + 4 + 8 + 16 + 32 = 63. Masking any value with All keeps exactly the six
        /// part bits.
        /// </summary>
        All = Number | Alignment | Font | Border | Fill | Protection,
    }

    internal enum ThemeColor : int
    {
        [Description("Background 1")] Light1,
        [Description("Text 1")] Dark1,
        [Description("Background 2")] Light2,
        [Description("Text 2")] Dark2,
        [Description("Accent 1")] Accent1,
        [Description("Accent 2")] Accent2,
        [Description("Accent 3")] Accent3,
        [Description("Accent 4")] Accent4,
        [Description("Accent 5")] Accent5,
        [Description("Accent 6")] Accent6,
        [Description("Hyperlink")] Hyperlink,
        [Description("Followed Hyperlink")] FollowedHyperlink,
        /// <summary>
        /// These four are aliases that share the values 0 to 3 with Light1 through Dark2.
        /// Enum.GetNames lists 16 names for 12 distinct values, and converting such a value to text
        /// may yield either name of the pair.
        /// </summary>
        [Description("Background 1")] Background1 = Light1,
        [Description("Text 1")] Text1 = Dark1,
        [Description("Background 2")] Background2 = Light2,
        [Description("Text 2")] Text2 = Dark2
    }

    [Flags]
    internal enum TextAlignFlags : int
    {
        /// <summary>
        /// TA_LEFT is 0, so (value &amp; TA_LEFT) is always 0 and HasFlag(TA_LEFT) is always true.
        /// Left alignment can only be detected as the absence of the horizontal bits.
        /// </summary>
        TA_LEFT = 0,
        TA_UPDATECP = 1,
        TA_RIGHT = 2,
        /// <summary>
        /// TA_CENTER is 6 = 4 | 2, which includes the TA_RIGHT bit. A test like (value &amp;
        /// TA_RIGHT) != 0 is true for centered text too, so compare (value &amp; TA_CENTER) with
        /// TA_CENTER first.
        /// </summary>
        TA_CENTER = 6,
        TA_BOTTOM = 8,
        /// <summary>
        /// TA_BASELINE is 24 = 16 | 8, which contains the TA_BOTTOM bit. As with center and right,
        /// check the wider mask before the narrower one.
        /// </summary>
        TA_BASELINE = 24,
        TA_RTLREADING = 256
    }

    internal enum PathFillMode : int
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative
    }

    internal enum OutlineFormat : uint
    {
        /// <summary>
        /// These are the two sfnt version tags of the OpenType font format. TrueType is 1 &lt;&lt;
        /// 16 = 0x00010000 = 65536.
        /// </summary>
        TrueType = 1u << 16,
        /// <summary>
        /// Cff packs 'O' (0x4F) into the low byte and the other characters upward: 0x4F | 0x54
        /// &lt;&lt; 8 | 0x54 &lt;&lt; 16 | 0x4F &lt;&lt; 24 = 0x4F54544F. The four characters read
        /// the same in either byte order.
        /// </summary>
        Cff = ('O' | ('T' << 8) | ('T' << 16) | ('O' << 24))
    }
#pragma warning restore

    /// <summary>
    /// A pull-style reader over a binary source. Available reports a count, and the Read methods
    /// consume values of fixed width.
    /// </summary>
    internal interface IBinaryReader
    {
        int Available();
        int ReadByte();
        /// <summary>
        /// Returning int for the unsigned reads leaves room for the full ranges: 0 to 255 for a
        /// byte and 0 to 65535 for ReadUShort, which short could not hold.
        /// </summary>
        int ReadUByte();
        short ReadShort();
        int ReadUShort();
        int ReadInt();
        long ReadLong();
        double ReadDouble();
        /// <summary>
        /// The single-argument overload targets the whole buffer. The other fills only count bytes
        /// starting at offset.
        /// </summary>
        void ReadFully(byte[] buffer);
        void ReadFully(byte[] buffer, int offset, int count);
    }

    /// <summary>
    /// The unmanaged constraint limits T0 to plain value types without references, so a
    /// Span&lt;T0&gt; can cover raw memory. Process receives an offset together with the span to
    /// work on.
    /// </summary>
    internal interface ISpanWriter<T0> where T0 : unmanaged
    {
        void Process(int offset, Span<T0> buffer);
    }

    /// <summary>
    /// The nullable return types let each accessor answer null when the value is not of that kind,
    /// instead of returning a sentinel such as 0 or false. FormattedText and AsString return string
    /// and carry no such marker.
    /// </summary>
    internal interface IOptionalValues
    {
        string FormattedText();
        DateTime? AsDateTime();
        double? AsNumber();
        string AsString();
        bool? AsBoolean();
        int? AsErrorCode();
    }

    internal interface IImageOptions
    {
        bool HasResolution();
        /// <summary>
        /// Nullable scales allow "no scale given", separate from the always-present DpiX and DpiY
        /// values.
        /// </summary>
        double? GetScaleX();
        double? GetScaleY();
        double DpiX { get; }
        double DpiY { get; }
        int GetPageIndex();
        bool Dither { get; }
        bool IsGrayscale();
    }

    internal interface IImageOptionsExtended : IImageOptions
    {
        /// <summary>
        /// Adds explicit target width and height to the base image options.
        /// </summary>
        int Width();
        int Height();
    }

    internal interface IExportOptions
    {
        bool IncludeCellComments { get; set; }
        bool IncludeSheetNames { get; set; }
        bool FormulasNotResults { get; set; }
        bool IncludeHeaderFooter { get; set; }
        string GetSeparator();
    }

    internal interface IFormatter
    {
        string Format(object value);
    }

    internal interface IStreamWriter
    {
        void WriteTo(Stream stream);
    }

    internal interface IValueSource3
    {
        object GetValue();
        /// <summary>
        /// The bool overload lets the caller choose whether evaluation happens. The parameterless
        /// GetValue leaves that choice to the implementer.
        /// </summary>
        object GetValue(bool evaluate);
    }

    internal interface IFrameInfo
    {
        /// <summary>
        /// The cell index is a long, wider than the int row and column indexes, so a single index
        /// combining both is not limited to the int range.
        /// </summary>
        long GetCellIndex();
        int GetRowIndex();
        int GetColumnIndex();
    }

    /// <summary>
    /// Holds a start and an end System.Numerics.Vector4 through paired getters and setters, so each
    /// endpoint can be read or replaced on its own.
    /// </summary>
    internal interface IVector4Holder
    {
        void SetStart(Vector4 value);
        Vector4 GetStart();
        void SetEnd(Vector4 value);
        Vector4 GetEnd();
    }

    /// <summary>
    /// The shape follows System.Text.Encoding. Callers size a byte array with GetMaxByteCount or
    /// GetByteCount before calling GetBytes.
    /// </summary>
    internal interface IStringEncoder
    {
        int GetMaxByteCount(int charCount);
        int GetByteCount(ReadOnlySpan<char> chars);
        /// <summary>
        /// Writes into an existing array starting at byteIndex and returns an int. The array must
        /// have room from byteIndex onward for the encoded chars.
        /// </summary>
        int GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex);
        string GetString(byte[] bytes, int index, int count);
    }

    internal interface IStringList
    {
        string GetLabel();
        string GetTitle();
        IEnumerable<string> GetPrimaryNames();
        IEnumerable<string> GetSecondaryNames();
    }

    internal interface IBinaryPayload
    {
        byte[] GetData();
        string GetContentType();
    }

    internal interface IFormulaText
    {
        /// <summary>
        /// Renders the cell at row and column as reference text. The WorkbookFormat argument lets
        /// the same cell be written differently for different workbook formats.
        /// </summary>
        string FormatReference(int row, int column, WorkbookFormat format);
    }

    // ========================================
    // Delegates
    // ========================================
    internal delegate void ProgressCallback();
}
