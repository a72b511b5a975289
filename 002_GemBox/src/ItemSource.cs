using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

internal interface ItemSource
{
    /// <summary>
    /// Because of NotNullWhen(true), result may be null when the method returns false; read it only
    /// after a true result.
    /// </summary>
    bool TryParseItem(string text, global::System.Globalization.CultureInfo culture, FontStyle3 style, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out ShapingContext result);
    IEnumerable<ShapingContext> ParseItems(string text, global::System.Globalization.CultureInfo culture);
    IEnumerable<FontStyle3> ParseTokens(string text, global::System.Globalization.CultureInfo culture);
    IEnumerator<ShapingContext> GetItemEnumerator();
}
