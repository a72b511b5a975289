using System;

namespace GemBox.Pdf.Security;

/// <summary>
/// Defines permissions that a user can have when an encrypted PDF is opened with the user password.
/// </summary>
[Flags]
public enum PdfUserAccessPermissions
{
	/// <summary>
	/// Nothing can be performed on an encrypted PDF document.
	/// </summary>
	None = 0,

	/// <summary>
	/// The PDF document can be printed.
	/// </summary>
	Print = 1 << 2,

	/// <summary>
	/// The PDF document can be modified, except for changes to annotations and interactive form fields.
	/// </summary>
	ChangeContent = 1 << 3,

	/// <summary>
	/// The content of the PDF document can be copied by text and graphics.
	/// </summary>
	CopyContent = 1 << 4,

	/// <summary>
	/// The annotations can be added or modified and the interactive form fields can be filled in.
	/// </summary>
	CommentAndFillForm = 1 << 5,

	/// <summary>
	/// The interactive form fields can be filled in.
	/// </summary>
	FillForm = 1 << 8,

	/// <summary>
	/// The content of the PDF document can be extracted for the accessibility purposes.
	/// </summary>
	CopyContentForAccessibility = 1 << 9,

	/// <summary>
	/// The document can be assembled.
	/// </summary>
	AssembleDocument = 1 << 10,

	/// <summary>
	/// The PDF document can be printed in the high resolution.
	/// </summary>
	PrintHighResolution = 1 << 11,
}
