using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface ITextParagraphFormat : IDataSeries<Drawing.TextParagraphFormatData>,
                             FormatTarget<Drawing.TextParagraphFormatData>,
                             IShapeSource
    {
        ITextFormatHolder GetFormatHolder();
        ColorChoice GetBulletColor();
        Drawing.Length GetIndent();
        FontInfo GetFont();
    }
}
