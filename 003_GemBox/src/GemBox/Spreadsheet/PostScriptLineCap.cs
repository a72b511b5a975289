/*
 * Lists PostScript line cap styles, plus a GDI cap value.
 */
namespace GemBox.Spreadsheet;

#region Using Directives


#endregion


internal enum PostScriptLineCap
{
	/// <summary>
	/// Explicit -1 makes the following members 0, 1 and 2.
	/// </summary>
	PostScriptGdiCap = -1,
	PostscriptFlatCap,
	PostScriptRoundCap,
	PostScriptSquareCap,
}
