/*
 * Document status values, with ValueLabel attributes from GemBox.Xml on some members. Members 1 to
 * 14 carry no attribute, while Unknown and every member from 15 to 36 carries one. The second
 * argument is false on every attribute.
 */
using GemBox.Xml;

internal enum DocumentStatus
{
    /// <summary>
    /// Unknown is zero and so is the default, and its label is null rather than a string.
    /// </summary>
    [ValueLabel(
        null,
        false
    )]
    Unknown = 0,
    Approved = 1,
    Experimental = 2,
    NotApproved = 3,
    AsIs = 4,
    Expired = 5,
    NotForPublicRelease = 6,
    Confidential = 7,
    Final = 8,
    Sold = 9,
    Departmental = 10,
    ForComment = 11,
    TopSecret = 12,
    Draft = 13,
    ForPublicRelease = 14,
    /// <summary>
    /// From here on, each label is a short prefix followed by the rest of the member name, e.g.
    /// StandardBusinessApproved pairs with "SBApproved" and StandardBusinessVoid pairs with
    /// "SBVoid".
    /// </summary>
    [ValueLabel(
        "SBApproved",
        false
    )]
    StandardBusinessApproved = 15,
    [ValueLabel(
        "SBNotApproved",
        false
    )]
    StandardBusinessNotApproved = 16,
    [ValueLabel(
        "SBDraft",
        false
    )]
    StandardBusinessDraft = 17,
    [ValueLabel(
        "SBFinal",
        false
    )]
    StandardBusinessFinal = 18,
    [ValueLabel(
        "SBCompleted",
        false
    )]
    StandardBusinessCompleted = 19,
    [ValueLabel(
        "SBConfidential",
        false
    )]
    StandardBusinessConfidential = 20,
    [ValueLabel(
        "SBForPublicRelease",
        false
    )]
    StandardBusinessForPublicRelease = 21,
    [ValueLabel(
        "SBNotForPublicRelease",
        false
    )]
    StandardBusinessNotForPublicRelease = 22,
    [ValueLabel(
        "SBForComment",
        false
    )]
    StandardBusinessForComment = 23,
    [ValueLabel(
        "SBVoid",
        false
    )]
    StandardBusinessVoid = 24,
    [ValueLabel(
        "SBPreliminaryResults",
        false
    )]
    StandardBusinessPreliminaryResults = 25,
    [ValueLabel(
        "SBInformationOnly",
        false
    )]
    StandardBusinessInformationOnly = 26,
    /// <summary>
    /// The sign-here group, values 27 to 30, uses the SH prefix in its labels.
    /// </summary>
    [ValueLabel(
        "SHWitness",
        false
    )]
    SignHereWitness = 27,
    [ValueLabel(
        "SHInitialHere",
        false
    )]
    SignHereInitialHere = 28,
    [ValueLabel(
        "SHSignHere",
        false
    )]
    SignHereSignHere = 29,
    [ValueLabel(
        "SHAccepted",
        false
    )]
    SignHereAccepted = 30,
    [ValueLabel(
        "SBRejected",
        false
    )]
    SignHereRejected = 31,
    /// <summary>
    /// Values 32 to 36 form the dynamic group, and each of their labels starts with "#D".
    /// </summary>
    [ValueLabel(
        "#DRevised",
        false
    )]
    DynamicRevised = 32,
    [ValueLabel(
        "#DReviewed",
        false
    )]
    DynamicReviewed = 33,
    [ValueLabel(
        "#DReceived",
        false
    )]
    DynamicReceived = 34,
    [ValueLabel(
        "#DApproved",
        false
    )]
    DynamicApproved = 35,
    [ValueLabel(
        "#DConfidential",
        false
    )]
    DynamicConfidential = 36
}
