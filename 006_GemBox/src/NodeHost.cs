internal sealed partial class NodeHost : ComponentBase, Host, IComponentHost
{
    /// <summary>
    /// Builds the owned node and the binding source, each handed this host, so both exist before
    /// either getter is first called.
    /// </summary>
    public NodeHost()
    {
        node = new OwnedNode(this);
        bindingSource = new BindingSource(this);
    }

    public OwnedNode GetHandler() 
        => node;

    [System.Runtime.CompilerServices.SpecialName]
    public BindingSource GetBindingSource() 
        => bindingSource;

    public bool IsEnabled() 
        => enabled;

    public void SetEnabled(bool value) 
        => enabled = value;

    public string GetLabel() 
        => label;

    public void SetLabel(string value) 
        => label = value;

    public NodeHost Parent
    {
        get => parent;
        set => parent = value;
    }

    /// <summary>
    /// Calls through the Host interface forward to the public GetHandler, so they return the same
    /// node as direct calls.
    /// </summary>
    OwnedNode Host.GetHandler() 
        => GetHandler();
}
