/*
 * Holds a document model, a channel and a progress callback behind paired getter and setter
 * methods, and gives each new session a context bound to this host.
 */
using System;

internal sealed partial class DocumentHost : HostBase, IHost
{
    public DocumentHost()
    {
        this.channel = new Channel(this);
        this.Document(new DocumentModel());
        this.SetRenderMode(RenderMode.Default);
    }

    public Channel Hub()
    {
        return this.channel;
    }

    public DocumentModel Document()
    {
        return this.document;
    }

    public void Document(DocumentModel value)
    {
        this.document = value;
    }

    public Action<double> Progress()
    {
        return this.progress;
    }

    public void Progress(Action<double> value)
    {
        this.progress = value;
    }

    /// <summary>
    /// Returns a constant false, so callers always see this host as disabled.
    /// </summary>
    public bool IsEnabled()
    {
        return false;
    }

    public override Session CreateSession()
    {
        return new SessionContext(this);
    }
}
