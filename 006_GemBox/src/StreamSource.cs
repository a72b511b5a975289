/*
 * Abstract source of a stream, identified by a category and a name. Subclasses open the stream
 * either for the caller to hold or for a callback.
 */
using System;
using System.IO;

internal abstract class StreamSource
{
	private readonly string category;
	private readonly string name;

    protected abstract Stream OpenStreamCore();

    protected abstract void OpenStreamCore(Action<Stream> action);

    protected StreamSource(string category, string name)
    {
        this.category = category;
        this.name = name;
    }

    #region Methods

    public string GetPrimaryName() =>
        this.category;

    public string GetSecondaryName() =>
        this.name;

    public Stream GetStream() =>
        this.OpenStreamCore();

    public void GetStream(Action<Stream> action) =>
        this.OpenStreamCore(action);

    /// <summary>
    /// Disposes the stream it opens once it has been read fully into an array.
    /// </summary>
    public virtual byte[] ReadAllBytes()
    {
        using var stream = this.GetStream();

        return StreamExtensions3.ToByteArray(stream);
    }

    /// <summary>
    /// The text is a resource prefix, the category, a resource separator and the name.
    /// </summary>
    public override string ToString() =>
        ResourceStrings.GetString(-1865080580) + this.GetPrimaryName() + ResourceStrings.GetString(-1865080594) + this.GetSecondaryName();
    #endregion
}
