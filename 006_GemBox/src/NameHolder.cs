/// <summary>
/// Stores a settable name and count plus a key fixed at construction; Resolve reports the stored
/// name and count, whatever arguments it gets.
/// </summary>
internal sealed class NameHolder : SelectableOption {
    private int count;
    private string name;
    private readonly string key;

    internal NameHolder(string key) {
        this.key = key;
    }
    
    public int GetCount() {
        return count;
    }

    public void SetCount(int value) {
        count = value;
    }

    public string GetName() {
        return name;
    }

    public void SetName(string value) {
        name = value;
    }

    
    public string GetKey() {
        return key;
    }

    protected override string Resolve(bool flag, ghn context, bn source, ref emj format
           , ref string prefix, ref string suffix, ref int resolvedCount) {
        // Only resolvedCount is written; format, prefix and suffix keep the caller's values.
        resolvedCount = GetCount();
        return GetName();
    }
}
