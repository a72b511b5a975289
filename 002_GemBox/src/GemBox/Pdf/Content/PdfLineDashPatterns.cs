namespace GemBox.Pdf.Content;

using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Contains predefined line dash patterns.
/// </summary>
/// <remarks>
/// This class cannot be instantiated.
/// </remarks>
/// <example>This example shows how to draw a path that uses different predefined dash patterns.
/// <code source="..\..\PathsExamples\PathExamples.cs" lang="cs" outlining="true" region="RunCustomDashPatterns"/>
/// </example>
/// <seealso cref="PdfLineDashPattern"/>
public static class PdfLineDashPatterns
{
	#region Solid

	/// <summary>
	/// Gets the solid line dash pattern (continuous stroke).
	/// </summary>
	public static readonly PdfLineDashPattern Solid = new([], 0);

	#endregion
	#region Dash

	/// <summary>
	/// Gets the dash line dash pattern.
	/// </summary>
	public static readonly PdfLineDashPattern Dash = new([8.0, 4.0], 0);

	#endregion
	#region DashDot

	/// <summary>
	/// Gets the dash-dot line dash pattern.
	/// </summary>
	public static readonly PdfLineDashPattern DashDot = new([8.0, 2.0, 2.0, 2.0], 0);

	#endregion
	#region DashDotDot

	/// <summary>
	/// Gets the dash-dot-dot line dash pattern.
	/// </summary>
	public static readonly PdfLineDashPattern DashDotDot = new([6.0, 2.0, 2.0, 2.0, 2.0, 2.0], 0);

	#endregion
	#region Dot

	/// <summary>
	/// Gets the dot line dash pattern.
	/// </summary>
	public static readonly PdfLineDashPattern Dot = new([2.0], 0);

	#endregion
	#region knownNames

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfLineDashPattern, string> knownNames = new()
	{
		{ Solid, ResourceStrings.ResolveString(1898285141) },
		{ Dash, ResourceStrings.ResolveString(1898136526) },
		{ DashDot, ResourceStrings.ResolveString(1898136513) },
		{ DashDotDot, ResourceStrings.ResolveString(1898136567) },
		{ Dot, ResourceStrings.ResolveString(1898136544) },
	};
	#endregion

	#region GetKnownName

	internal static string? GetKnownName(PdfLineDashPattern pattern) => knownNames.TryGetValue(pattern, out var name) ? name : null;
	#endregion
}
