using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>
/// Text format data flows both ways through this source: it is read from and written to.
/// </summary>
internal interface ITextFormatSource : IDataSource<GemBox.DrawingML.TextFormatData>, IDataSink<GemBox.DrawingML.TextFormatData>
{
    LineFormat2 GetDefaultFormat();

    ILineFormatSource GetParagraphFormat();

    LineFormat2 GetRunFormat();
}
