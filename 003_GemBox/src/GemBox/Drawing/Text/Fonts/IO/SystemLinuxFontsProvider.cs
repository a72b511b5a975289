/*
 * Finds Linux font directories by reading the system Fontconfig file. It takes each top-level dir
 * entry, resolves its prefix attribute, a leading ~ and relative paths into an absolute path with
 * a trailing slash, and drops directories that do not exist. Each directory that remains becomes a
 * FontDirectory listing font files from all its subfolders. If no family is requested, Liberation
 * Serif is the default.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace GemBox.Drawing.Text.Fonts.IO
{
    sealed class SystemLinuxFontsProvider : SystemFontsProvider
    {
        const string FontconfigPath = "/etc/fonts/fonts.conf";

        internal override IEnumerable<FontDirectory> GetDirectories()
        {
            var directories = new List<string>();

            // Read Fontconfig configuration file.
            if (File.Exists(FontconfigPath))
            {
                // DTD processing is ignored so entity declarations in the file are not expanded.
                // The reader skips comments, processing instructions and whitespace, so the node
                // after a dir element is its text.
                using var xmlFonts = XmlReader.Create(FontconfigPath, new()
                {
                    CloseInput = true,
                    DtdProcessing = DtdProcessing.Ignore,
                    IgnoreComments = true,
                    IgnoreProcessingInstructions = true,
                    IgnoreWhitespace = true,
                });

                // Parse XML while only processing directory entries.

                while (xmlFonts.Read())
                    if (xmlFonts.NodeType == XmlNodeType.Element 
                        && xmlFonts.Depth == 1 
                        && xmlFonts.LocalName == "dir" // <dir>[path]</dir>
                        && xmlFonts.NamespaceURI == string.Empty)
                    {
                        // Prefixed paths, used for &HOME;, &XDG;, rel paths.
                        string? prefix = GetDirectoryPrefix(xmlFonts.GetAttribute("prefix", namespaceURI: string.Empty));

                        // Moves onto the element's content. An empty dir element, or one whose
                        // next node is not plain text, adds nothing.
                        if (xmlFonts.Read() && xmlFonts.NodeType == XmlNodeType.Text)
                        {
                            string dir = xmlFonts.Value;

                            // Path.Combine returns dir unchanged when dir is already rooted. An
                            // unset XDG_DATA_HOME gives a null prefix, so the path stays
                            // unprefixed.
                            if (!string.IsNullOrEmpty(prefix))
                                dir = Path.Combine(prefix, dir);

                            // Replace ~ with &HOME;.
                            if (dir.StartsWith("~/", StringComparison.Ordinal))
                                dir = Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                    dir[2..]);

                            // Ensure the path has ending slash.
                            if (!dir.EndsWith("/", StringComparison.Ordinal))
                                dir += "/";

                            // Resolve relative to the current working directory.
                            if (!Path.IsPathRooted(dir))
                                dir = Path.GetFullPath(dir);

                            directories.Add(dir);
                        }
                    }
            }

            // Remove missing directories.
            directories.RemoveAll(dir => !Directory.Exists(dir));

            // The directory text becomes an absolute Uri, which needs the rooted path built above.
            // Files are gathered recursively.
            return Array.ConvertAll(directories.ToArray(),
                dir => new FontDirectory(new(dir, UriKind.Absolute), FileLocalFontFileContainer.GetFontFiles(dir, SearchOption.AllDirectories)));
        }

        internal override CanonicalFontFamily? SelectNullFontFamily(CanonicalFontFamilyCollection fontFamilyCollection)
        {
            // Falls back to the base choice when the collection has no Liberation Serif.
            return fontFamilyCollection["Liberation Serif"]
                ?? base.SelectNullFontFamily(fontFamilyCollection);
        }

        /// <summary>
        /// An unknown or missing prefix attribute returns null. "relative" resolves against the
        /// folder that holds fonts.conf, which is "/etc/fonts".
        /// </summary>
        static string? GetDirectoryPrefix(string? prefix) => prefix switch
        {
            "default" or "cwd" => Directory.GetCurrentDirectory(),
            "xdg" => Environment.GetEnvironmentVariable("XDG_DATA_HOME"),
            "relative" => Path.GetDirectoryName(FontconfigPath),
            _ => null,
        };
    }
}
