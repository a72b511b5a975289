/// <summary>
/// Holds session state: a settings store and handler registry created once per instance, plus an
/// enabled flag, label and owner session set without checks. The explicit IStateProvider method
/// returns the same settings store as GetSettings.
/// </summary>
internal sealed class ClientSession : ComponentBase, IStateProvider, IConfigurable
{
    private SettingsStore settings;
    private HandlerRegistry handlerRegistry;
    private bool enabled;
    private string label;
    private ClientSession owner;

    public ClientSession()
    {
        // Both stores receive this session before construction finishes, so its flag, label and
        // owner are still defaults (false, null, null).
        settings = new SettingsStore(this);
        handlerRegistry = new HandlerRegistry(this);
    }

    public SettingsStore GetSettings()
    {
        return settings;
    }

    public HandlerRegistry GetHandlerRegistry()
    {
        return handlerRegistry;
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

    public ClientSession Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    SettingsStore IStateProvider.GetSettingsStore()
    {
        return GetSettings();
    }
}
