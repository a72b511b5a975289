/*
 * Finds Android system fonts in the fonts folder, including subfolders, under the directory named
 * by ANDROID_ROOT, and prefers Roboto as the fallback family.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO
{
	internal sealed class SystemAndroidFontsProvider : SystemFontsProvider
	{
		internal const string AndroidRootVariable = "ANDROID_ROOT";

		internal override IEnumerable<FontDirectory> GetDirectories()
		{
			try
			{
				var directoryPath = Path.Combine(Environment.GetEnvironmentVariable(AndroidRootVariable), "fonts/");
				return new[] { new FontDirectory(UriHelper.CreateFileUri(directoryPath),
					FileLocalFontFileContainer.GetFontFiles(directoryPath, SearchOption.AllDirectories)) };
			}
			catch (Exception exception) when (!exception.IsCritical())
			{
				// An unset variable makes Path.Combine throw, so that case, like an unreadable
				// folder, yields no directories.
				return Empty<FontDirectory>.Array;
			}
		}

		/// <summary>
		/// Uses the base choice when the collection has no Roboto family.
		/// </summary>
		internal override CanonicalFontFamily SelectNullFontFamily(CanonicalFontFamilyCollection fontFamilyCollection) => fontFamilyCollection["Roboto"] ?? base.SelectNullFontFamily(fontFamilyCollection);
	}
}
