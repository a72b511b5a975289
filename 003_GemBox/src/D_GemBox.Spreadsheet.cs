/// <summary>
/// Keeps the constructor's name in the inherited field jgh, which GetName returns.
/// </summary>
internal sealed class NamedItem : NamedObject {
    public NamedItem(string name) {
        jgh = name;
    }
    public string GetName() {
        return jgh;
    }
}
