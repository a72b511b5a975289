/*
 * Carries the details of an invalid byte met while parsing PDF data and turns them into
 * exceptions. A handler of InvalidPdfDataEventArgs can recover by setting ReplacementCharacter,
 * which is accepted only if it appears in ExpectedCharacters; Handled then becomes true.
 * CreateException packages the same message, position and help link into an
 * InvalidPdfDataException, while InvalidPdfFileException reports structural errors with a help
 * link chosen by page number.
 */
using System;
using System.IO;

namespace GemBox.Pdf.Objects.IO;

internal sealed class InvalidPdfDataEventArgs : EventArgs
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int page;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int? replacementCharacter;

    public string Message { get; }

    public string HelpLink => Messages.GetHelpLink(page, false);

    public Stream Stream { get; }

    public long Position { get; }

    public int LineNumber { get; }

    public int LinePosition { get; }

    public char InvalidCharacter { get; }

    public string ExpectedCharacters { get; }

    public char ReplacementCharacter
    {
        // Throws InvalidOperationException from Nullable.Value if read before a replacement has
        // been set.
        get => PdfCharInfo.GetPdfChar(replacementCharacter!.Value);
        set
        {
            if (ExpectedCharacters.IndexOf(value) < 0)
            {
                throw new ArgumentException("Replacement character is not contained in the set of expected characters.", nameof(value));
            }

            replacementCharacter = value;
        }
    }

    public bool Handled => replacementCharacter.HasValue;

    internal InvalidPdfDataEventArgs(string message, Stream stream, long position, int lineNumber, int linePosition, int invalidCharacter, string expectedCharacters, int page)
    {
        this.page = page;
        Message = message;
        Stream = stream;
        Position = position;
        LineNumber = lineNumber;
        LinePosition = linePosition;
        InvalidCharacter = PdfCharInfo.GetPdfChar(invalidCharacter);
        ExpectedCharacters = expectedCharacters;
    }

    /// <summary>
    /// Copies every detail except the replacement, so the exception shows the same position and
    /// help link the handler saw.
    /// </summary>
    internal InvalidPdfDataException CreateException() => new InvalidPdfDataException(Message, HelpLink, Stream, Position, LineNumber, LinePosition, InvalidCharacter, ExpectedCharacters);
}

internal sealed class InvalidPdfFileException : PdfException
{
    internal InvalidPdfFileException(string message, int page)
        : base(message, null)
    {
        HelpLink = Messages.GetHelpLink(page, false);
    }
}
