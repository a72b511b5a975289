using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

/// <summary>
/// As IDisposable, instances need disposing once no longer used.
/// </summary>
internal interface MemoryBuffer<T> : PixelBuffer<T>, IDisposable
{
    void Resize(int length, bool clear);
}
