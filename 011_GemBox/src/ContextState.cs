internal sealed partial class ContextState : IContentBase, IHandlerProvider, IProviderSource
{
    /// <summary>
    /// Each new state builds its own primary and secondary handler and passes itself in, so both
    /// handlers are tied to this instance.
    /// </summary>
    public ContextState()
    {
        primaryHandler = new PrimaryHandler(this);
        secondaryHandler = new SecondaryHandler(this);
    }

    public PrimaryHandler GetPrimaryHandler()
    {
        return primaryHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SecondaryHandler GetSecondaryHandler()
    {
        return secondaryHandler;
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void SetActive(bool a)
    {
        isActive = a;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string a)
    {
        label = a;
    }

    /// <summary>
    /// The setter only stores the reference; it does not set the other state's Partner back to this
    /// one.
    /// </summary>
    public ContextState Partner
    {
        get
        {
            return partner;
        }
        set
        {
            partner = value;
        }
    }

    /// <summary>
    /// Forwards to the public method, so callers through IHandlerProvider get the same handler
    /// object.
    /// </summary>
    PrimaryHandler IHandlerProvider.GetPrimaryHandler()
    {
        return GetPrimaryHandler();
    }

    /// <summary>
    /// Returns ResourceHub.Default whatever this instance's active flag, label or partner.
    /// </summary>
    ProviderResult IProviderSource.GetProviderResult()
    {
        return ResourceHub.Default;
    }
}
