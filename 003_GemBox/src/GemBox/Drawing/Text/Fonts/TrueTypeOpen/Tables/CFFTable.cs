namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

using System.Runtime.CompilerServices;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables.CFF;

/// <summary>
/// Represents the compact font format (CFF) table, which stores PostScript glyph data. (7.9 in TTOR v1.6)
/// <seealso href="https://www.microsoft.com/typography/otspec/cff.htm" />
/// </summary>
internal sealed class CFFTable : ReadOnlyTable
{
	/// <summary>
	/// Hides the base Create so the factory map gets a CFF-specific constructor.
	/// </summary>
	internal new static TrueTypeOpenFontTable Create() => new CFFTable();

	/// <summary>
	/// Gets the 4-char tag that identifies the table type.
	/// </summary>
	public override uint TableTag => (uint)KnownTableTag.CFF;

	/// <summary>
	/// Marked shareable so one CFF instance may be owned by several fonts, tracked through the
	/// parent collection.
	/// </summary>
	protected override bool IsShareable => true;
}
