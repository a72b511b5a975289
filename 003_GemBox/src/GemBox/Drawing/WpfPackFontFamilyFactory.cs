/*
 * Builds font families from pack URIs, but its static constructor first requires
 * Application.ResourceAssembly to be set. If it is not, the first Create call throws, wrapped in
 * TypeInitializationException, and the type stays unusable.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace GemBox.Drawing
{
	internal static class WpfPackFontFamilyFactory
	{
		static WpfPackFontFamilyFactory()
		{
			if (Application.ResourceAssembly == null)
				throw new InvalidOperationException("The assembly that provides the pack uniform resource identifiers (URIs) for resources in a WPF application (System.Windows.Application.ResourceAssembly property) is not set.")
				{
					HelpLink = "https://docs.microsoft.com/en-us/dotnet/api/system.windows.application.resourceassembly",
				};
		}

		public static FontFamily Create(Uri baseUri, string familyName) => new FontFamily(baseUri, familyName);
	}
}
