internal sealed partial class NamedEntry : NamedEntryBase {
    public NamedEntry(string data, EntryOptions? preset = null) {
        this.data = data;

        // SetOptions receives preset exactly as given, including a null default.
        this.SetOptions(preset);
    }
}
