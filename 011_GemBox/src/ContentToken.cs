/*
 * Describes one piece of laid-out content as a value: a character range into the document text, a
 * kind, a position and an object index, plus the model that resolves glyph runs, embedded objects
 * and styles from them. Lookups are made on each call rather than stored, so the token stays small
 * and reads whatever the model currently holds. ToString cuts the range out of the shared document
 * text, and the debugger view builds on that.
 */
using System;

internal readonly struct ContentToken
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IResourceProvider docModel;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int sectionChildPos;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int charPos;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Column column;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 bounds;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int cellId;

    /// <summary>
    /// Parameters arrive in a different order than the fields are declared: charPos becomes the
    /// start index and sectionChildPos the length.
    /// </summary>
    internal ContentToken(int charPos, int sectionChildPos, Column column, System.Numerics.Vector2 bounds, int cellId, IResourceProvider docModel)
    {
        this.charPos = charPos;
        this.sectionChildPos = sectionChildPos;
        this.column = column;
        this.bounds = bounds;
        this.cellId = cellId;
        this.docModel = docModel;
    }

    public int GetStartIndex() => charPos;

    public int GetLength() => sectionChildPos;

    public Column GetKind() => column;

    public System.Numerics.Vector2 GetPosition() => bounds;

    internal int GetObjectIndex() => cellId;

    public IMetricsSource GetResourceRef() => docModel.GetPageTree();

    public GlyphPositions GetGlyphRun() => docModel.GetGlyphPositions(GetObjectIndex());

    public PdfStream2 GetEmbeddedObject() => docModel.GetEmbeddedObject(GetObjectIndex());

    /// <summary>
    /// Picks the text direction by kind. Glyph tokens use their run's format, embedded objects ask
    /// the object with the page tree as metrics source, and every other kind falls back to the
    /// document's default style.
    /// </summary>
    internal TextDirection3 ResolveTarget()
    {
        return GetKind() switch
        {
            Column.Glyphs => GetGlyphRun().Format.GetTextDirection(),
            Column.EmbeddedObject => GetEmbeddedObject().GetTextDirection(GetResourceRef()),
            _ => docModel.GetResourceDictionary().GetDefaultStyle().GetTextDirection(),
        };
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string DebuggerDisplay
    {
        get
        {
            var text = ToString();
            switch (GetKind())
            {
                case Column.Glyphs:
                    var glyphsElement = GetGlyphRun();
                    var text2 = CharBuffer<char>.CreateString(glyphsElement.GetText());
                    // The glyph run's own text is shown in brackets only when it differs from the
                    // token's slice, so "ab" appears alone when both read ab.
                    var text3 = text == text2 ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\"", (object)text) : string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\" [\"{1}\"]", (object)text, (object)text2);
                    return text3 + string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}, {1}], Pos: {2}, CharProps: {3}", GetPosition().ToString("F3", System.Globalization.NumberFormatInfo.InvariantInfo), glyphsElement.Format.GetTextDirection(), glyphsElement.Format.GetCharacterPosition(), glyphsElement.Format.GetCharacterProperties().GetFont().GetName());
                case Column.EmbeddedObject:
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\", [{1}], Type: {2}", (object)text, (object)GetPosition().ToString("F3", System.Globalization.NumberFormatInfo.InvariantInfo), (object)GetEmbeddedObject().GetTextDirection(GetResourceRef()));
                default:
                    return text;
            }
        }
    }

    /// <summary>
    /// Substring throws when start plus length runs past the end of the document text.
    /// </summary>
    public override string ToString() => docModel.GetResourceDictionary().GetText().Substring(GetStartIndex(), GetLength());
}
