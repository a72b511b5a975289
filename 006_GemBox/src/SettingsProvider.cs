/// <summary>
/// A shared provider that returns names and name lists taken from resource strings and
/// SettingNames, and that creates ImageSettings objects.
/// </summary>
internal sealed class SettingsProvider : IProducer<ImageSettings>, ICatalog {
    public SettingsProvider()
    {
    }

    /// <summary>
    /// Returned by GetInstance. The constructor is public, so other instances can exist, though
    /// none of them holds state.
    /// </summary>
    private static readonly SettingsProvider Instance = new SettingsProvider();

    public static SettingsProvider GetInstance()
    {
        return Instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string __nc642ffeab99186602cc3bc47()
    {
        return ResourceStrings.GetString(-1865279079);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetAlternateName()
    {
        return ResourceStrings.GetString(-1865279089);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> __nbce5d129b3e99e546e939f87()
    {
        return SettingNames.bqmq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetAlternateNames()
    {
        return SettingNames.bqmr;
    }

    public ImageSettings __n1045af1bc5b44f757cbac58a()
    {
        // Returns a new ImageSettings on every call, so callers never share one.
        return new ImageSettings();
    }
}
