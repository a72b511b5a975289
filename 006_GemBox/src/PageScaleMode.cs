/*
 * Lists named modes, numbered from zero in declaration order, so inserting a member shifts every
 * later value.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum PageScaleMode
{
	/// <summary>
	/// Unknown carries a null field name.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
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
	/// From here on, FieldName gives each member a short external string that differs from its
	/// name, such as StandardBusinessApproved written as "SBApproved".
	/// </summary>
	[FieldName("SBApproved", false)]
	StandardBusinessApproved,
	[FieldName("SBNotApproved", false)]
	StandardBusinessNotApproved,
	[FieldName("SBDraft", false)]
	StandardBusinessDraft,
	[FieldName("SBFinal", false)]
	StandardBusinessFinal,
	[FieldName("SBCompleted", false)]
	StandardBusinessCompleted,
	[FieldName("SBConfidential", false)]
	StandardBusinessConfidential,
	[FieldName("SBForPublicRelease", false)]
	StandardBusinessForPublicRelease,
	[FieldName("SBNotForPublicRelease", false)]
	StandardBusinessNotForPublicRelease,
	[FieldName("SBForComment", false)]
	StandardBusinessForComment,
	[FieldName("SBVoid", false)]
	StandardBusinessVoid,
	[FieldName("SBPreliminaryResults", false)]
	StandardBusinessPreliminaryResults,
	[FieldName("SBInformationOnly", false)]
	StandardBusinessInformationOnly,
	[FieldName("SHWitness", false)]
	SignHereWitness,
	[FieldName("SHInitialHere", false)]
	SignHereInitialHere,
	[FieldName("SHSignHere", false)]
	SignHereSignHere,
	[FieldName("SHAccepted", false)]
	SignHereAccepted,
	[FieldName("SBRejected", false)]
	SignHereRejected,
	/// <summary>
	/// These members map to strings that begin with "#D", for example DynamicRevised as
	/// "#DRevised".
	/// </summary>
	[FieldName("#DRevised", false)]
	DynamicRevised,
	[FieldName("#DReviewed", false)]
	DynamicReviewed,
	[FieldName("#DReceived", false)]
	DynamicReceived,
	[FieldName("#DApproved", false)]
	DynamicApproved,
	[FieldName("#DConfidential", false)]
	DynamicConfidential
}
