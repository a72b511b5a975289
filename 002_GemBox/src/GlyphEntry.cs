/*
 * Immutable bundle of a font, an optional byte code, a byte code, an int and a flag, each returned
 * by its own getter.
 */
using System.Diagnostics;
using GemBox.Pdf.Content.Text;

internal readonly struct GlyphEntry
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfBasicFont _font;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte? _altChar;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte _texChar;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _fontId;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _isReserved;

    public GlyphEntry(
        PdfBasicFont font,
        byte? altChar,
        byte texChar,
        int fontId,
        bool isReserved,
        Slice2<char> glyphName
    )
    {
        _font = font;
        _altChar = altChar;
        _texChar = texChar;
        _fontId = fontId;
        _isReserved = isReserved;
    }

    public PdfBasicFont GetFont() => _font;

    public byte? GetOptionalCode() => _altChar;

    public byte GetCode() => _texChar;

    /// <summary>
    /// Returns the value that was passed as fontId.
    /// </summary>
    public int GetWidth() => _fontId;

    /// <summary>
    /// Returns the value that was passed as isReserved.
    /// </summary>
    public bool GetIsSpace() => _isReserved;
}
