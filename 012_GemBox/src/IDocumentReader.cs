/*
 * Declares font loading from a file path or a stream, returning either one FontHandle or a
 * sequence of them, optionally taking a CultureInfo and optionally giving back RenderContext2 data
 * through an out parameter. The sixteen overloads cover every combination of those four choices: 2
 * sources × single or all × culture or not × context or not.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

internal interface IDocumentReader : IResourceCollection
{
    FontHandle Read(string path);
    FontHandle Read(string path, out RenderContext2 context);
    FontHandle Read(Stream stream);
    FontHandle Read(Stream stream, out RenderContext2 context);
    IEnumerable<FontHandle> ReadAll(string path);
    IEnumerable<FontHandle> ReadAll(string path, out IEnumerable<RenderContext2> contexts);
    IEnumerable<FontHandle> ReadAll(Stream stream);
    IEnumerable<FontHandle> ReadAll(Stream stream, out IEnumerable<RenderContext2> contexts);
    /// <summary>
    /// These eight overloads repeat the first eight with a CultureInfo argument added.
    /// </summary>
    FontHandle Read(string path, CultureInfo culture);
    FontHandle Read(string path, CultureInfo culture, out RenderContext2 context);
    FontHandle Read(Stream stream, CultureInfo culture);
    FontHandle Read(Stream stream, CultureInfo culture, out RenderContext2 context);
    IEnumerable<FontHandle> ReadAll(string path, CultureInfo culture);
    IEnumerable<FontHandle> ReadAll(string path, CultureInfo culture, out IEnumerable<RenderContext2> contexts);
    IEnumerable<FontHandle> ReadAll(Stream stream, CultureInfo culture);
    IEnumerable<FontHandle> ReadAll(Stream stream, CultureInfo culture, out IEnumerable<RenderContext2> contexts);
}
