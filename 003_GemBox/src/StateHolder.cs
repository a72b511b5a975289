internal sealed partial class StateHolder : ComponentBase, ISessionProvider, IHost
{
    public StateHolder()
    {
        // Both objects are handed this holder when they are built, so each is tied to the
        // StateHolder that created it.
        session = new Session2(this);
        channel = new Channel(this);
    }
    public Session2 GetSession()
    {
        return session;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Channel GetChannel()
    {
        return channel;
    }

    public bool IsEnabled()
    {
        return enabled;
    }
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
    /// <summary>
    /// The setter only stores the reference; it accepts null and does no other bookkeeping.
    /// </summary>
    public StateHolder Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
        }
    }
    /// <summary>
    /// Forwards to the public GetSession, so callers through ISessionProvider get the same session
    /// object as direct callers.
    /// </summary>
    Session2 ISessionProvider.GetSession()
    {
        return GetSession();
    }
}
