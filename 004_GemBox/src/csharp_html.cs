/*
 * Three sealed subclasses of dm each hold one read-only string set by their constructor.
 * ValueHolder's display name comes from cd.xd rather than its text, while the other two display
 * their own string. TempFileHandle deletes the file at its path when disposed.
 */
using System.IO;

sealed class ValueHolder : dm
{
    private readonly string text;

    public ValueHolder(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return this.text;
    }

    public override string DisplayName()
    {
        return cd.xd(-1762335225);
    }
}

sealed class TextHolder : dm
{
    private readonly string value;

    public TextHolder(string value)
    {
        this.value = value;
    }

    public string GetValue()
    {
        return this.value;
    }

    public override string DisplayName()
    {
        return this.GetValue();
    }
}

sealed class TempFileHandle : dm
{
    private readonly string path;

    public TempFileHandle(string path)
    {
        this.path = path;
    }

    public string GetPath()
    {
        return this.path;
    }

    public override string DisplayName()
    {
        return this.GetPath();
    }

    public override void Dispose()
    {
        // Any exception from File.Exists or File.Delete is caught and dropped, so Dispose does not
        // throw even if deletion fails. A missing file is simply skipped.
        try
        {
            if (File.Exists(this.GetPath()))
            {
                File.Delete(this.GetPath());
            }
        }
        catch
        {
        }
    }
}
