internal sealed partial class ItemHost : ToolContext, IEditable {
    /// <summary>
    /// The item list is created with this host as its owner, and a fresh Strategy is installed, so
    /// neither starts null.
    /// </summary>
    public ItemHost() {
        neh = new ItemList(this);
        SetStrategy(new Strategy());
    }

    public ItemList GetItems() {
        return neh;
    }

    public Strategy GetStrategy() {
        return nei;
    }

    public void SetStrategy(Strategy value) {
        nei = value;
    }

    public System.Action<double> GetCallback() {
        return nej;
    }

    public void SetCallback(System.Action<double> value) {
        nej = value;
    }

    /// <summary>
    /// True only if qnd() gives an ActiveState whose acap().kdt() holds, and the list holds exactly
    /// one item that is a Placeholder; a null or other state gives false.
    /// </summary>
    public bool IsReady() {
        ActiveState state = (object)qnd()?.alah() as ActiveState;
        return state != null && state.acap().kdt() && GetItems().Count == 1 && (object)GetItems()[0] is Placeholder;
    }

    /// <summary>
    /// Each call returns a new read-only view over this host.
    /// </summary>
    public override HolderBase CreateState() {
        return new ReadOnlyListView(this);
    }
}
