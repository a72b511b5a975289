/*
 * Wraps the three kinds of conversion input behind ContentSource. Each one's Location gives a
 * string: a file path, a URL, or a fixed table string for raw HTML. Disposal does nothing except
 * for TempFileSource, which deletes its file.
 */
using System;
using System.IO;

#nullable disable annotations

internal abstract class ContentSource : IDisposable
{
    public abstract string Location { get; }

    public virtual void Dispose()
    {
    }
}

internal sealed class TempFileSource : ContentSource
{
    private readonly string filePath;

    public TempFileSource(string filePath)
    {
        this.filePath = filePath;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public override string Location => GetFilePath();

    /// <summary>
    /// Deletion is best effort. A missing file is skipped and any exception is swallowed, so this
    /// Dispose never throws.
    /// </summary>
    public override void Dispose()
    {
        try
        {
            if (File.Exists(GetFilePath()))
                File.Delete(GetFilePath());
        }
        catch
        {
        }
    }
}

internal sealed class HtmlStringSource : ContentSource
{
    private readonly string html;

    public HtmlStringSource(string html)
    {
        this.html = html;
    }

    public string GetHtml()
    {
        return html;
    }

    public override string Location => StringTable.lt(-805876011);
}

internal sealed class UrlSource : ContentSource
{
    private readonly string url;

    public UrlSource(string url)
    {
        this.url = url;
    }

    public string GetUrl()
    {
        return url;
    }

    public override string Location => GetUrl();
}
