/*
 * Lists font directories for macOS from a fixed set of candidate folders, including one under the
 * user profile. Folders that do not exist are dropped, and each remaining folder becomes a
 * FontDirectory of the font files directly inside it. If no family is requested, Menlo is the
 * default.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO
{
    sealed class SystemOSXFontsProvider : SystemFontsProvider
    {
        internal override IEnumerable<FontDirectory> GetDirectories()
        {
            var directories = new List<string>()
            {
                // There are many possible directory locations.
                // For OSX, check:
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library/Fonts/"),
                "/Library/Fonts/",
                "/Network/Library/Fonts/",
                "/System/Library/Fonts/",
                "/System Folder/Fonts/",
            };

            // Remove missing directories.
            directories.RemoveAll(dir => !Directory.Exists(dir));

            // Unlike the Linux provider, only the top level of each folder is searched and
            // subfolders are not scanned.
            return Array.ConvertAll(directories.ToArray(),
                dir => new FontDirectory(new(dir, UriKind.Absolute), FileLocalFontFileContainer.GetFontFiles(dir, SearchOption.TopDirectoryOnly)));
        }

        internal override CanonicalFontFamily? SelectNullFontFamily(CanonicalFontFamilyCollection fontFamilyCollection)
        {
            // Falls back to the base choice when the collection has no Menlo.
            return fontFamilyCollection["Menlo"]
                ?? base.SelectNullFontFamily(fontFamilyCollection);
        }
    }
}
