/*
 * Keeps one static, case-insensitive table that maps every name a reader reports to that reader;
 * the static constructor fills it with three readers. IsRegistered tests a name and accepts null.
 * Resolve picks the reader by the source's name and loads the resource through it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using SkiaSharp;


internal static class CodecRegistry
{
static CodecRegistry()
            {
                s_readers = new Dictionary<string, FontTableReaderBase>(StringComparer.OrdinalIgnoreCase);
                Register(new FontFactory());
                Register(new DocumentXmlSerializer());
                Register(new GlyphDataReader());
            }
private static void Register(FontTableReaderBase plugin)
            {
                foreach (string extension in plugin.GetNames())
                    s_readers.Add(extension, plugin);
            }
internal static bool IsRegistered(string fileNameExtension) => fileNameExtension != null && s_readers.ContainsKey(fileNameExtension);
/// <summary>
/// Throws KeyNotFoundException for an unknown name, so call IsRegistered first.
/// </summary>
internal static FontResource Resolve(StreamSource preimage) => s_readers[preimage.GetName()].Load(preimage);
                private static readonly Dictionary<string, FontTableReaderBase> s_readers;
}
