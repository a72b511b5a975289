using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

internal interface IFontLookup
{
    IStringInfo ResolveFont(string lbl);
}
