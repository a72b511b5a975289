/*
 * Abstract font file that supplies a format, a source font and a way to write itself to a stream.
 * The URI and the string form both come from that source, and SaveAs writes to a file named after
 * the format.
 */
using System;
using System.IO;

internal abstract class FontFile2
{
    protected abstract FontBase ResolveSource();

    public abstract FontFormat GetFormat();

    public abstract void WriteTo(Stream stream);

    public FontBase GetSource() => ResolveSource();

    public virtual bool AllowsEmbedding() => false;

    public virtual bool IsDerived() => false;

    public virtual Uri GetUri() => GetSource()?.GetUri();

    /// <summary>
    /// The path's extension is replaced by the one for the format, or kept when the format has
    /// none, and File.Create overwrites any existing file.
    /// </summary>
    public void SaveAs(string path)
    {
        using Stream stream = File.Create(Path.ChangeExtension(path, GetExtension(GetFormat()) ?? Path.GetExtension(path)));
        WriteTo(stream);
    }

    public sealed override string ToString() => GetUri()?.ToString() ?? base.ToString();

    /// <summary>
    /// CompositeFamily, TrueTypeOpenCollection and OpenType each get their own extension, the three
    /// TrueType and bitmap formats share one, and any other format gives null.
    /// </summary>
    private static string GetExtension(FontFormat format)
    {
        return format switch
        {
            FontFormat.CompositeFamily => StringResources.GetString(1104281408),
            FontFormat.TrueTypeOpenCollection => StringResources.GetString(1104342381),
            FontFormat.TrueType or FontFormat.Bitmap or FontFormat.BitmapApple => StringResources.GetString(1104342392),
            FontFormat.OpenType => StringResources.GetString(1104341654),
            _ => null
        };
    }
}
