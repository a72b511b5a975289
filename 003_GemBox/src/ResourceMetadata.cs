using System;
using System.IO;

/// <summary>
/// Represents a base font provider.
/// </summary>
internal abstract class ResourceMetadata
{
    /// <summary>
    /// Creates the source of the font data.
    /// </summary>
    protected abstract StreamSource2 CreateSource();

    /// <summary>
    /// Gets the format of the font data.
    /// </summary>
    public abstract IFontFile GetFontFormat();

    /// <summary>
    /// Saves the font to the specified stream.
    /// </summary>
    /// <param name="stream">The stream where the font is to be saved.</param>
    public abstract void WriteTo(Stream stream);

    protected ResourceMetadata()
    {
    }

    /// <summary>
    /// Gets the source of the font data.
    /// </summary>
    public StreamSource2 GetSource()
    {
        // Delegates on every call. Nothing is cached here.
        return this.CreateSource();
    }

    public virtual bool IsCollectionFont()
    {
        return false;
    }

    public virtual bool IsSubsettable()
    {
        return false;
    }

    /// <summary>
    /// Gets the source location of the font.
    /// </summary>
    /// <returns>
    /// A <see cref="Uri"/> of the font, or null if it is not available.
    /// </returns>
    public virtual Uri GetSourceUri()
    {
        // Null when there is no source, or when the source has no URI.
        return this.GetSource()?.GetUri();
    }

    /// <summary>
    /// Saves the font to the specified file, with the extension matching the font format.
    /// </summary>
    /// <param name="filename">The file where the font is to be saved.</param>
    public void WriteTo(string filename)
    {
        // File.Create overwrites an existing file. For an unknown format, the file's own extension
        // is passed back in, so the name is kept as given.
        using (FileStream fs = File.Create(Path.ChangeExtension(filename, GetFontType(this.GetFontFormat()) ?? Path.GetExtension(filename))))
        {
            this.WriteTo(fs);
        }
    }

    public sealed override string ToString()
    {
        // Falls back to the type name when no URI is available.
        return this.GetSourceUri()?.ToString() ?? base.ToString();
    }

    /// <summary>
    /// Gets the file extension based on the specified font format.
    /// </summary>
    /// <param name="format">The format of the font data.</param>
    /// <returns>
    /// The file extension, or null if the format is unknown.
    /// </returns>
    private static string GetFontType(IFontFile format)
    {
        // Composite and bitmap formats also get ".ttf". Any format not listed returns null, and
        // callers must handle that.
        switch (format)
        {
            case IFontFile.CompositeFamily:
                return ".ttf";
            case IFontFile.TrueTypeOpenCollection:
                return ".ttc";
            case IFontFile.TrueType:
            case IFontFile.Bitmap:
            case IFontFile.BitmapApple:
                return ".ttf";
            case IFontFile.OpenType:
                return ".otf";
            default:
                return null;
        }
    }
}
