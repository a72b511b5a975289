/*
 * Creates a font family, sending base URIs with one particular scheme to FontLoader and all
 * others, including null, to the FontFamily constructor.
 */
using System;
using System.Windows.Media;

internal static class FontFamilyFactory
{
	public static FontFamily CreateFontFamily(Uri baseUri, string familyName)
	{
		return (baseUri is not null) && (baseUri.Scheme == ResourceStrings.ResolveString(1898286919)) ? FontLoader.LoadFamily(baseUri, familyName) : new FontFamily(baseUri, familyName);
	}
}
