/*
 * Holds a name that is either taken from a linked SheetDefinition or stored locally. Reads prefer
 * the source's current name. Writes store the text and also rename the source.
 */
using System.Diagnostics;

internal sealed partial class TextValue2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SheetDefinition source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string text;

	public TextValue2() { }

	internal SheetDefinition GetSource() => source;
	internal void SetSource(SheetDefinition a)
	{
		source = a;

		text = a?.GetName();
	}

	internal string GetText() => ResolveText();

	/// <summary>
	/// The text passes through abdh before it is stored.
	/// </summary>
	internal void SetText(string a) => StoreText(abdh(a));

	internal string ResolveText() => source?.GetName() ?? text;

	internal void StoreText(string a)
	{
		text = a;

		if (source != null)
			source.Rename(text);
	}

	/// <summary>
	/// Clones the source with CloneFor and copies the local text, so the clone keeps the name even
	/// without a source.
	/// </summary>
	internal TextValue2 CloneWith(Frame a, Frame b)
	{
		var instance = new TextValue2();
		instance.source = source?.CloneFor(true, a, b);
		instance.text = text;

		return instance;
	}
}
