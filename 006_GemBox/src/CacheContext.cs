internal sealed class CacheContext : ComponentBase, IHandlerProvider, IDefaultProvider
{
    private readonly Handler handler;
    private readonly Notifier notifier;
    private bool enabled;
    private string label;

    public CacheContext()
    {
        handler = new Handler(this);
        notifier = new Notifier(this);
    }

    public Handler GetHandler()
    {
        return handler;
    }

    public Notifier GetNotifier()
    {
        return notifier;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public CacheContext Parent { get; set; }
    Handler IHandlerProvider.__n3d62e428389d084bfe0a638d()
    {
        return GetHandler();
    }
    DefaultContext IDefaultProvider.__n6a607ecd2a997875b0b09e93()
    {
        return Defaults.kyx;
    }
}
