/// <summary>
/// Pairs an integer index with a PdfFontFace as one immutable value, with both fields hidden from
/// the debugger.
/// </summary>
internal readonly struct FontFaceKey(int index, GemBox.Pdf.Content.PdfFontFace fontFace)
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly GemBox.Pdf.Content.PdfFontFace FontFace = fontFace;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Index = index;
}
