/*
 * Sends pack-scheme base URIs to WpfPackFontFamilyFactory; null or other URIs create the
 * FontFamily directly.
 */
using System;
using System.Windows.Media;

namespace GemBox.Drawing
{
	internal static class WpfFontFamilyFactory
	{
		public static FontFamily Create(Uri baseUri, string familyName) =>
			baseUri != null && baseUri.Scheme == "pack" ?
				WpfPackFontFamilyFactory.Create(baseUri, familyName) :
				new FontFamily(baseUri, familyName);
	}
}
