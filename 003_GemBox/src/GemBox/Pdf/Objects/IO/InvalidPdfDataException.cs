using System;
using System.IO;

namespace GemBox.Pdf.Objects.IO;


internal sealed class InvalidPdfDataException : PdfException
{
    public Stream Stream { get; }

    public long Position { get; }

    public int LineNumber { get; }

    public int LinePosition { get; }

    public char InvalidCharacter { get; }

    public string ExpectedCharacters { get; }

    internal InvalidPdfDataException(string message, string helpLink, Stream stream, long position, int lineNumber, int linePosition, char invalidCharacter, string expectedCharacters)
        : base(message, null)
    {
        HelpLink = helpLink;
        Stream = stream;
        Position = position;
        LineNumber = lineNumber;
        LinePosition = linePosition;
        InvalidCharacter = invalidCharacter;
        ExpectedCharacters = expectedCharacters;
    }
}
