internal sealed partial class NamedItem : ValueCheckBase {
    /// <summary>
    /// The name is stored exactly as given, and null is accepted.
    /// </summary>
    public NamedItem(string name) {
        ndn = name;
    }

    public string GetName() {
        return ndn;
    }
}
