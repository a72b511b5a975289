/*
 * Save asks the subclass for a model and hands it to the target ContentWriter. It then passes
 * WriteContent as a delegate instead of calling it here, so Save itself writes no stream content.
 */
using System;
using System.IO;

internal abstract class PartSerializer
{
    private readonly ContentWriter target;

    protected abstract DocumentStreamWriter GetDescriptor();
    protected abstract void WriteContent(Stream stream);

    public abstract object CreateModel();

    internal PartSerializer(ContentWriter target)
    {
        this.target = target;
    }

    public ContentWriter GetTarget()
    {
        return target;
    }

    public void Save()
    {
        object model = CreateModel();

        GetTarget().SetModel(model);
        GetTarget().SetStreamWriter(new Action<Stream>(this.WriteContent));
    }
}
