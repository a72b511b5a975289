using System.Reflection;

namespace GemBox.Pdf;

/// <summary>
/// Members are kept from renaming because their names are the type names written out, unless
/// PdfEnumName overrides one.
/// </summary>
[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfObjectType
{
    /// <summary>
    /// Unspecified.
    /// </summary>
    [PdfEnumName(null)]
    None,

    /// <summary>
    /// Crypt filter decode parameters.
    /// </summary>
    CryptFilterDecodeParms,

    /// <summary>
    /// Stream of compressed objects.
    /// </summary>
    ObjStm,

    /// <summary>
    /// Cross-reference stream.
    /// </summary>
    XRef,

    /// <summary>
    /// Catalog.
    /// </summary>
    Catalog,

    /// <summary>
    /// Page tree node.
    /// </summary>
    Pages,

    /// <summary>
    /// Page object.
    /// </summary>
    Page,

    /// <summary>
    /// Outline.
    /// </summary>
    Outlines,

    // Metadata of catalog or any other object.
    Metadata,

    // Extensible Metadata Platform.
    XML,

    /// <summary>
    /// Embedded file stream.
    /// </summary>
    EmbeddedFile,

    /// <summary>
    /// Font.
    /// </summary>
    Font,

    /// <summary>
    /// Font subtypes follow; they are written as Subtype values, not as Type.
    /// </summary>
    Type0,

    Type1,

    MMType1,

    Type3,

    TrueType,

    CIDFontType0,

    CIDFontType2,

    FontDescriptor,

    Type1C,

    CIDFontType0C,

    OpenType,

    /// <summary>
    /// Encoding.
    /// </summary>
    Encoding,

    CMap,

    /// <summary>
    /// Graphics state parameters.
    /// </summary>
    ExtGState,

    /// <summary>
    /// Pattern.
    /// </summary>
    Pattern,

    /// <summary>
    /// XObject subtypes.
    /// </summary>
    XObject,

    Image,

    Form,

    PS,

    CryptFilter,

    Filespec,

    Sig,

    DocTimeStamp,

    OCG,

    OCMD,

    Transparency,
}
