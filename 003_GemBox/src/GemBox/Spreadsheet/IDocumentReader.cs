using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IDocumentReader : awo
    {
        TextRun2 Load(string path);
        TextRun2 Load(string path, out FontDescriptor3 font);
        TextRun2 Load(Stream stream);
        TextRun2 Load(Stream stream, out FontDescriptor3 font);
        IEnumerable<TextRun2> LoadAll(string path);
        IEnumerable<TextRun2> LoadAll(string path, out IEnumerable<FontDescriptor3> fonts);
        IEnumerable<TextRun2> LoadAll(Stream stream);
        IEnumerable<TextRun2> LoadAll(Stream stream, out IEnumerable<FontDescriptor3> fonts);
        TextRun2 Load(string path, CultureInfo culture);
        TextRun2 Load(string path, CultureInfo culture, out FontDescriptor3 font);
        TextRun2 Load(Stream stream, CultureInfo culture);
        TextRun2 Load(Stream stream, CultureInfo culture, out FontDescriptor3 font);
        IEnumerable<TextRun2> LoadAll(string path, CultureInfo culture);
        IEnumerable<TextRun2> LoadAll(string path, CultureInfo culture, out IEnumerable<FontDescriptor3> fonts);
        IEnumerable<TextRun2> LoadAll(Stream stream, CultureInfo culture);
        IEnumerable<TextRun2> LoadAll(Stream stream, CultureInfo culture, out IEnumerable<FontDescriptor3> fonts);
    }
}
