/*
 * Builds a FontFamily, sending base URIs with one specific scheme to FontLoader and all others,
 * null included, to the WPF constructor.
 */
using System;
using System.Windows.Media;

internal static class FontFamilyFactory
{
	public static FontFamily CreateFontFamily(Uri baseUri, string familyName)
	{
		if (baseUri != null && baseUri.Scheme == StringResources.GetString(1104351026))
		{
			return FontLoader.LoadFontFamily(baseUri, familyName);
		}
		return new FontFamily(baseUri, familyName);
	}
}
