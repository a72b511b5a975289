using System;

/// <summary>
/// Exception type with the three standard exception constructors.
/// </summary>
internal sealed class TextWriterException : Exception
{
    public TextWriterException()
    {
    }

    public TextWriterException(string a)
      : base(a)
    {
    }

    public TextWriterException(string a, Exception b)
      : base(a, b)
    {
    }
}
