/// <summary>
/// Immutable holder that pairs a signature data object with five document metadata strings: title,
/// author, subject, keywords and creator.
/// </summary>
internal sealed class DocumentInfo
{
    private readonly ISignatureData baseObject;

    private readonly string title;

    private readonly string author;

    private readonly string subject;

    private readonly string keywords;

    private readonly string creator;

    public ISignatureData BaseObject()
    {
        return baseObject;
    }

    public string Title()
    {
        return title;
    }

    public string Author()
    {
        return author;
    }

    public string Subject()
    {
        return subject;
    }

    public string Keywords()
    {
        return keywords;
    }

    public string Creator()
    {
        return creator;
    }

    /// <summary>
    /// Stores each argument exactly as given without null checks, so any getter may return null.
    /// </summary>
    public DocumentInfo(ISignatureData baseObject, string title, string author, string subject, string keywords, string creator)
    {
        this.baseObject = baseObject;
        this.title = title;
        this.author = author;
        this.subject = subject;
        this.keywords = keywords;
        this.creator = creator;
    }
}
