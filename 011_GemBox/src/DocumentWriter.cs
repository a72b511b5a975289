/// <summary>
/// Base for writers that send the form data of an AcroFormField to a stream. Create picks the
/// concrete writer from the requested output format, and the caller then runs Export on it.
/// </summary>
internal abstract class DocumentWriter
{
    protected readonly AcroFormField document;
    protected readonly System.IO.Stream stream;

    internal DocumentWriter(AcroFormField document, System.IO.Stream stream)
    {
        this.document = document;
        this.stream = stream;
    }

    internal static DocumentWriter Create(AcroFormField document, System.IO.Stream stream, FormDataFormat outputFormat)
    {
        switch (outputFormat)
        {
            case FormDataFormat.FDF:
                return new FdfWriter(document, stream);
            case FormDataFormat.XFDF:
                return new XfdfWriter(document, stream);
            default:
                // Any value other than FDF or XFDF, including an undefined enum value, throws
                // NotSupportedException.
                throw new System.NotSupportedException();
        }
    }

    public abstract void Export();
}
