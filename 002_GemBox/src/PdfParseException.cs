/// <summary>
/// Parse error with no inner exception whose HelpLink holds MessageFormatter.DescribeCount(count,
/// false).
/// </summary>
internal sealed class PdfParseException : GemBox.Pdf.PdfException {
    internal PdfParseException(string message, int count) : base(message, null) {
        HelpLink = MessageFormatter.DescribeCount(count, false);
    }
}
