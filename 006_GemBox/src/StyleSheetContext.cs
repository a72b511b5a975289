/*
 * Mutable holder for a color list, a name-to-color dictionary and a LocalizedNameResolver theme.
 * The setters keep the given references without copying or null checks, so callers and this object
 * share the same collections.
 */
using System.Collections.Generic;
using GemBox.Document;


internal sealed class StyleSheetContext
{
	private IList<Color> colors;

	private IDictionary<string, Color> namedColors;

	private LocalizedNameResolver theme;

	public IList<Color> GetColors()
	{
		return colors;
	}

	public void SetColors(IList<Color> value)
	{
		colors = value;
	}

	public IDictionary<string, Color> GetNamedColors()
	{
		return namedColors;
	}

	public void SetNamedColors(IDictionary<string, Color> value)
	{
		namedColors = value;
	}

	public LocalizedNameResolver GetTheme()
	{
		return theme;
	}

	public void SetTheme(LocalizedNameResolver value)
	{
		theme = value;
	}
}
