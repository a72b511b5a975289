/// <summary>
/// Declares a parser contract that reports a length and turns a read-only byte span into an
/// IDocumentNode. Two enums follow. The document status enum tags some members with
/// CMapInfoAttribute name strings. The vertical alignment enum has three members.
/// </summary>
internal interface IBufferParser
{
	int Length();
	/// <summary>
	/// The span is read-only, so an implementation can read the buffer but not write to it, and
	/// each call returns a single IDocumentNode.
	/// </summary>
	IDocumentNode ParseRecord(System.ReadOnlySpan<byte> buffer);
}
internal enum DocumentStatus : int
{
	/// <summary>
	/// Unknown is 0 and its attribute passes null as the name, while later attributed members each
	/// give a string.
	/// </summary>
	[CMapInfoAttribute(null, false)]
	Unknown,
	/// <summary>
	/// Approved through ForPublicRelease carry no CMapInfoAttribute and are numbered implicitly
	/// from 1 to 14.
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
	/// Implicit numbering continues, so StandardBusinessApproved is 15; from here on, every
	/// attribute gives a prefixed name and passes false as its second argument.
	/// </summary>
	[CMapInfoAttribute("SBApproved", false)]
	StandardBusinessApproved,
	[CMapInfoAttribute("SBNotApproved", false)]
	StandardBusinessNotApproved,
	[CMapInfoAttribute("SBDraft", false)]
	StandardBusinessDraft,
	[CMapInfoAttribute("SBFinal", false)]
	StandardBusinessFinal,
	[CMapInfoAttribute("SBCompleted", false)]
	StandardBusinessCompleted,
	[CMapInfoAttribute("SBConfidential", false)]
	StandardBusinessConfidential,
	[CMapInfoAttribute("SBForPublicRelease", false)]
	StandardBusinessForPublicRelease,
	[CMapInfoAttribute("SBNotForPublicRelease", false)]
	StandardBusinessNotForPublicRelease,
	[CMapInfoAttribute("SBForComment", false)]
	StandardBusinessForComment,
	[CMapInfoAttribute("SBVoid", false)]
	StandardBusinessVoid,
	[CMapInfoAttribute("SBPreliminaryResults", false)]
	StandardBusinessPreliminaryResults,
	[CMapInfoAttribute("SBInformationOnly", false)]
	StandardBusinessInformationOnly,
	[CMapInfoAttribute("SHWitness", false)]
	SignHereWitness,
	[CMapInfoAttribute("SHInitialHere", false)]
	SignHereInitialHere,
	[CMapInfoAttribute("SHSignHere", false)]
	SignHereSignHere,
	[CMapInfoAttribute("SHAccepted", false)]
	SignHereAccepted,
	[CMapInfoAttribute("SBRejected", false)]
	SignHereRejected,
	/// <summary>
	/// The Dynamic members use names that begin with "#D".
	/// </summary>
	[CMapInfoAttribute("#DRevised", false)]
	DynamicRevised,
	[CMapInfoAttribute("#DReviewed", false)]
	DynamicReviewed,
	[CMapInfoAttribute("#DReceived", false)]
	DynamicReceived,
	[CMapInfoAttribute("#DApproved", false)]
	DynamicApproved,
	[CMapInfoAttribute("#DConfidential", false)]
	DynamicConfidential
}
/// <summary>
/// Top is fixed at 0, so Center and Bottom become 1 and 2.
/// </summary>
internal enum VerticalAlignment2 : int {
    Top = 0,
    Center,
    Bottom,
}
