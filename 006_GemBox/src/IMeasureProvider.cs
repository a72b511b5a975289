using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IMeasureProvider
{
    LineBreakPolicy GetHeader();

    LineBreakPolicy GetDefaultPolicy();

    bool IsClosed();

    /// <summary>
    /// Returns a size and also outputs a converted value through the out parameter.
    /// </summary>
    SizeD TryConvert(double t, out double value);

    Bounds CreateSpan(bool previewOnly);
}
