/*
 * Stamp icons. The first group uses member names with no attribute, the later groups map to PDF
 * names with short prefixes, and Unknown maps to null.
 */
using System.Reflection;

namespace GemBox.Pdf.Annotations;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfStampIcon
{
    [PdfEnumName(null)]
    Unknown,

    /// <summary>
    /// Approved through ForPublicRelease carry no PdfEnumName, so their member names stand as
    /// written.
    /// </summary>
    Approved,

    Experimental,

    NotApproved,

    AsIs,

    Expired,

    NotForPublicRelease,

    Confidential,

    Final,

    Sold,

    Departmental,

    ForComment,

    TopSecret,

    Draft,

    ForPublicRelease,

    /// <summary>
    /// The StandardBusiness members map to names with the SB prefix; for example,
    /// StandardBusinessDraft maps to SBDraft.
    /// </summary>
    [PdfEnumName("SBApproved")]
    StandardBusinessApproved,

    [PdfEnumName("SBNotApproved")]
    StandardBusinessNotApproved,

    [PdfEnumName("SBDraft")]
    StandardBusinessDraft,

    [PdfEnumName("SBFinal")]
    StandardBusinessFinal,

    [PdfEnumName("SBCompleted")]
    StandardBusinessCompleted,

    [PdfEnumName("SBConfidential")]
    StandardBusinessConfidential,

    [PdfEnumName("SBForPublicRelease")]
    StandardBusinessForPublicRelease,

    [PdfEnumName("SBNotForPublicRelease")]
    StandardBusinessNotForPublicRelease,

    [PdfEnumName("SBForComment")]
    StandardBusinessForComment,

    [PdfEnumName("SBVoid")]
    StandardBusinessVoid,

    [PdfEnumName("SBPreliminaryResults")]
    StandardBusinessPreliminaryResults,

    [PdfEnumName("SBInformationOnly")]
    StandardBusinessInformationOnly,

    /// <summary>
    /// The SignHere members map to prefixed names; for example, SignHereWitness maps to SHWitness.
    /// </summary>
    [PdfEnumName("SHWitness")]
    SignHereWitness,

    [PdfEnumName("SHInitialHere")]
    SignHereInitialHere,

    [PdfEnumName("SHSignHere")]
    SignHereSignHere,

    [PdfEnumName("SHAccepted")]
    SignHereAccepted,

    [PdfEnumName("SBRejected")]
    SignHereRejected,

    /// <summary>
    /// The Dynamic members map to names that begin with #D, such as #DRevised for DynamicRevised.
    /// </summary>
    [PdfEnumName("#DRevised")]
    DynamicRevised,

    [PdfEnumName("#DReviewed")]
    DynamicReviewed,

    [PdfEnumName("#DReceived")]
    DynamicReceived,

    [PdfEnumName("#DApproved")]
    DynamicApproved,

    [PdfEnumName("#DConfidential")]
    DynamicConfidential
}
