namespace GemBox.Pdf;

/// <summary>
/// The exception that is thrown while attempting to do a PDF processing operation that is not allowed if the component is used in <see cref="ComponentInfo.FreeLimitReached"/> mode.
/// </summary>
public sealed class FreeLimitReachedException : PdfException
{
    internal FreeLimitReachedException()
        : base(ResourceStrings.ResolveString(1898126498),
            null)
    {
    }
}
