using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

internal interface Element2 : System.IEquatable<Element2>
{
    IFormatState GetFillColor();
    FontKey2 GetPattern();
    IFormatState GetStrokeColor();
    FaceSource GetColorSpace();
    void SetColorSpace(FaceSource value);
    bool GetIsVisible();
    void SetFlag(bool value);
    bool HasFlag();
}
