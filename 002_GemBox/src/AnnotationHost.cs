using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

internal interface AnnotationHost
{
    PdfArray GetPdfArray();
    void SetPdfArray(PdfArray array);
}
