/// <summary>
/// Abstract base for token readers over a DocumentContext. Subclasses supply reading, positioning
/// and state reset, and the base tracks a finished flag and reads access permissions from the
/// document metadata.
/// </summary>
internal abstract class ParserBase
{
    protected bool isInitialized;
    protected readonly DocumentContext document;
    private bool finished;

    public abstract bool TryReadFlag();

    public abstract double GetPosition();

    public abstract FontBase ReadToken(int offset, CharBuffer<char> buffer, bool isFirst, out byte? code, out byte kind, out int length, out bool isLast);

    public abstract FontBase ReadNext();

    public abstract void ResetState();

    protected ParserBase(DocumentContext document)
    {
        this.document = document;
    }

    protected AccessFlags GetPermissions()
    {
        // When the document has no metadata, the permissions fall back to AccessFlags.None.
        return ((PdfDocument)this.document.GetSourceObject().Root.Wrapper).Metadata?.GetAccessFlags() ?? AccessFlags.None;
    }

    public bool IsFinished()
    {
        return this.finished;
    }

    private void SetFinished(bool value)
    {
        this.finished = value;
    }

    public virtual void Complete()
    {
        // Subclass state is reset before the parser is marked finished, and CheckAccess runs on
        // the source object after that.
        this.ResetState();
        this.SetFinished(true);
        this.document.GetSourceObject().CheckAccess();
    }
}
