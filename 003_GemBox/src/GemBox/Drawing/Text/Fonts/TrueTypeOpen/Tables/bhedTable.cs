/*
 * Reuses the head table's reading and writing unchanged, and reports only the bhed tag instead.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

internal sealed class bhedTable : headTable
{
	internal static new TrueTypeOpenFontTable Create() => new bhedTable();

	#region Properties

	public override uint TableTag => (uint)KnownTableTag.bhed;

	#endregion
}
