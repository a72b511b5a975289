using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IPageMetrics
{
    System.Nullable<CompressionMode2> GetOverride();

    int GetWidth();

    CompressionLevel2 GetStyle();

    bool IsEnabled();

    int GetDepth();

    int GetHeight();

    int GetOffset();

    ColorProfile2 GetMode();

    bool IsVisible();

    int GetCount();
}
