/// <summary>
/// Bundles a primary and a secondary store with an enabled flag, a label and an owner cache; the
/// stores are fixed at construction, while the other values can be set freely.
/// </summary>
internal sealed class NodeCache : CacheBase, IPrimaryProvider, IOwnedComponent {
    private PrimaryStore primaryStore;
    private bool enabled;
    private string label;
    private SecondaryStore secondaryStore;
    private NodeCache owner;

    /// <summary>
    /// Both stores receive this instance, so each is tied to its creating cache; neither getter
    /// returns null.
    /// </summary>
    public NodeCache() {
        primaryStore = new PrimaryStore(this);
        secondaryStore = new SecondaryStore(this);
    }

    public PrimaryStore GetPrimary() {
        return primaryStore;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SecondaryStore GetSecondary() {
        return secondaryStore;
    }

    public bool IsEnabled() {
        return enabled;
    }

    public void SetEnabled(bool a) {
        enabled = a;
    }

    public string GetLabel() {
        return label;
    }

    public void SetLabel(string a) {
        label = a;
    }

    public NodeCache Owner {
        get {
            return owner;
        }
        set {
            owner = value;
        }
    }

    /// <summary>
    /// Explicit interface member returning the same store as GetPrimary.
    /// </summary>
    PrimaryStore IPrimaryProvider.__n8b0f2be4cbe98a2c5b81fcf7() {
        return GetPrimary();
    }
}
