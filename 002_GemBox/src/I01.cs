/// <summary>
/// Two handlers each expose one graphics-state entry. Each has a key getter, Emit to write the
/// state's value into a content stream, ReadValue and WriteValue to move the value between a
/// PdfContentFormat and a PdfBasicObject, and equality and hashing for those values.
/// ObjectAccessor2 passes values through the format's object form unchanged and compares them with
/// Equals. KnockoutAccessor converts between the format's text knockout flag and PdfBoolean values.
/// </summary>
internal sealed class ObjectAccessor2 : ContentFormatHandler {
    // Methods
    public ObjectAccessor2() {}

    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0() {
        return GraphicsStateResource.BlackGenerationDefaultKey;
    }

    public void Emit(ContentStream stream, GraphicsStateResource state) {
        GraphicsStateExtensions.SetBlackGeneration(stream, state.BlackGenerationDefault(), true);
    }

    public GemBox.Pdf.Objects.PdfBasicObject ReadValue(GemBox.Pdf.Content.PdfContentFormat format) {
        return format.GetObjectFormat().beca();
    }

    public void WriteValue(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value) {
        format.GetObjectFormat().becb(value);
    }

    public bool __n7095addb43119fdeef8bcc39(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second) {
        return first.Equals((object)second);
    }

    public int GetHash(GemBox.Pdf.Objects.PdfBasicObject value) {
        return value.GetHashCode();
    }
}
internal sealed class KnockoutAccessor : ContentFormatHandler {
    public KnockoutAccessor() {}

    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0() {
        return GraphicsStateResource.TextKnockoutKey;
    }

    public void Emit(ContentStream stream, GraphicsStateResource state) {
        // If the state holds no knockout value, false is emitted, because GetValueOrDefault yields
        // false for an empty nullable bool.
        GraphicsStateExtensions.SetKnockout(stream, state.TextKnockout().GetValueOrDefault(), true);
    }

    public GemBox.Pdf.Objects.PdfBasicObject ReadValue(GemBox.Pdf.Content.PdfContentFormat format) {
        if (!format.Text.Knockout) {
            return GemBox.Pdf.Objects.PdfBoolean.False;
        }
        return GemBox.Pdf.Objects.PdfBoolean.True;
    }

    public void WriteValue(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value) {
        // A value that is not a PdfBoolean throws InvalidCastException here.
        format.Text.Knockout = ((GemBox.Pdf.Objects.PdfBoolean)value).Value;
    }

    public bool __n7095addb43119fdeef8bcc39(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second) {
        // Compares the boolean payloads, so two distinct PdfBoolean objects holding the same flag
        // count as equal.
        return ((GemBox.Pdf.Objects.PdfBoolean)first).Value == ((GemBox.Pdf.Objects.PdfBoolean)second).Value;
    }

    public int GetHash(GemBox.Pdf.Objects.PdfBasicObject value) {
        return ((GemBox.Pdf.Objects.PdfBoolean)value).GetHashCode();
    }
}
