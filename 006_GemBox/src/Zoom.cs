/*
 * Lists view zoom modes; FieldName gives each its short external name.
 */
using System;

#pragma warning disable 47, CA1027  // Mark enums with FlagsAttribute
internal enum Zoom
{
	/// <summary>
	/// For example, FitContentHorizontal is written as "FitBH", and LeftTopZoom is written as
	/// "XYZ".
	/// </summary>
	[FieldName("XYZ", false)]
	LeftTopZoom,
	[FieldName("Fit", false)]
	FitPage,
	[FieldName("FitH", false)]
	FitPageHorizontal,
	[FieldName("FitV", false)]
	FitPageVertical,
	[FieldName("FitR", false)]
	FitRectangle,
	[FieldName("FitB", false)]
	FitContent,
	[FieldName("FitBH", false)]
	FitContentHorizontal,
	[FieldName("FitBV", false)]
	FitContentVertical
}
