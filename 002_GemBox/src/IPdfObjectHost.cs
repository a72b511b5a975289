internal interface IPdfObjectHost {
    GemBox.Pdf.Objects.PdfBasicCollection Source { get; }
    bool IsEmpty();
    IndirectObjectTable Target { get; }
    bool IsClosed();
    void Load(System.IO.Stream stream);
    void Reset();
}
