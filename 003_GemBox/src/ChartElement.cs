internal sealed partial class ChartElement : ckp, aut, cbw {
    /// <summary>
    /// Both helper objects receive this element, so the owner link and the child collection are
    /// bound to it from construction onward.
    /// </summary>
    public ChartElement() {
        ownerLink = new OwnerLink(this);
        childCollection = new jb(this);
    }

    public OwnerLink GetOwnerLink() { return ownerLink; }

    public jb GetChildCollection() { return childCollection; }

    public bool GetActive() { return isActive; }
    public void SetActive(bool active) { isActive = active; }

    public string GetDisplayName() { return displayName; }
    public void SetDisplayName(string name) { displayName = name; }

    public ChartElement Parent {
        get { return parentRef; }
        set { parentRef = value; }
    }

    /// <summary>
    /// The aut interface member returns the same OwnerLink instance that GetOwnerLink exposes.
    /// </summary>
    OwnerLink aut.__n4bd5d2c6f9dd7f6d310907ea() { return GetOwnerLink(); }
}
