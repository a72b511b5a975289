namespace GemBox.Pdf.Content;

using System.Diagnostics;

/// <summary>
/// A formatted text line.
/// </summary>
/// <remarks>
/// This class cannot be instantiated.
/// This class is immutable.
/// Instances of this class are returned by the <see cref="PdfFormattedText.FormatLine"/> method.
/// </remarks>
/// <example>This example shows how to use a <see cref="PdfFormattedTextLine"/>.
/// <code source="..\..\PdfFormattedText\PdfFormattedText.cs" lang="cs" outlining="true" region="SecondPageContent"/>
/// </example>
/// <seealso cref="PdfFormattedText"/>
/// <seealso cref="PdfFormattedText.FormatLine"/>
/// <seealso cref="PdfContentGroup.DrawTextLine"/>
public class PdfFormattedTextLine
{
	#region Constructors

	/// <summary>
	/// Wraps a single formatted line; the length, width and height are read from it on each access.
	/// </summary>
	internal PdfFormattedTextLine(BidiRunCollection result) => this.line = result;
	#endregion
	#region line

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BidiRunCollection line;

	#endregion
	#region Length

	/// <summary>
	/// Gets the number of characters in this formatted text line.
	/// </summary>
	public int Length => this.line.GetLength();

	#endregion
	#region Width

	/// <summary>
	/// Gets the width of this formatted text line (in user space units).
	/// </summary>
	public double Width => this.line.GetWidth();

	#endregion
	#region Height

	/// <summary>
	/// Gets the height of this formatted text line (in user space units).
	/// </summary>
	public double Height => this.line.GetHeight();
	#endregion

	#region GetBaseline

	/// <summary>
	/// Used when the line is drawn on its own and must be placed on its baseline.
	/// </summary>
	internal double GetBaseline() => this.line.GetBaseline();

	#endregion
	#region ToString

	public override string ToString() => this.line.ToString();
	#endregion
}
