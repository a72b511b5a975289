/*
 * An IOException subtype with a parameterless constructor and a message constructor.
 */
#region Usings

using System.IO;

#endregion

internal sealed class UnexpectedDataException : IOException
{
    public UnexpectedDataException()
    {
    }

    public UnexpectedDataException(string message) : base(message)
    {
    }
}
