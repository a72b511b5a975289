/*
 * Lists the fonts that share one table: a table's parent grows from a single font into this list
 * and shrinks back to that font once one remains.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen;

using System.Collections.Generic;

using System.Diagnostics;


internal sealed class TrueTypeOpenFontTableParentCollection : List<TrueTypeOpenFont>, ITrueTypeOpenFontTableParent
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public TrueTypeOpenFont Font => this[0];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IEnumerable<TrueTypeOpenFont> ITrueTypeOpenFontTableParent.Fonts => this;

	ITrueTypeOpenFontTableParent ITrueTypeOpenFontTableParent.Add(TrueTypeOpenFont font)
	{
		this.Add(font);
		return this;
	}

	ITrueTypeOpenFontTableParent ITrueTypeOpenFontTableParent.Remove(TrueTypeOpenFont font)
	{
		this.Remove(font);

		// Once one font is left, that font itself becomes the table's parent again.
		return this.Count == 1 ? this.Font : this;
	}
}
