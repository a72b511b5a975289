/*
 * Holds a named, prefixed group of embedded parts together with a raw byte payload. Parts are
 * added one at a time to a list created on first use. Loading raw bytes swaps an existing list for
 * a read-only wrapper, so later Add calls throw NotSupportedException. CloneFiltered copies the
 * group and can recursively clone selected parts.
 */
using System.Linq;

internal sealed class ElementGroup2 : global::System.ICloneable {
    /// <summary>
    /// Null until the first Add, so GetItems returns null for a group with no parts.
    /// </summary>
    private global::System.Collections.Generic.IList<EmbeddedPart> items;
    private string name;
    private string prefix;
    private readonly bool readOnly;
    private byte[] rawBytes;

    public ElementGroup2(string name, string prefix, bool readOnly) {
        SetName(name);
        SetPrefix(prefix);
        this.readOnly = readOnly;
    }

    public string GetName() => name;

    private void SetName(string value) {
        name = value;
    }

    public string GetPrefix() => prefix;

    private void SetPrefix(string value) {
        prefix = value;
    }

    public bool GetReadOnlyFlag() => readOnly;

    public byte[] GetRawBytes() => rawBytes;

    private void SetRawBytes(byte[] value) {
        rawBytes = value;
    }

    public global::System.Collections.Generic.IEnumerable<EmbeddedPart> GetItems() => items;

    public void LoadRawBytes(global::System.IO.Stream stream) => LoadRawBytes(StreamHelper.ReadAllBytes(stream));

    public void LoadRawBytes(byte[] bytes) {
        SetRawBytes(bytes);
        // Only an existing list is wrapped; if none exists yet, a later Add still creates a
        // writable one.
        if (items != null)
            items = new global::System.Collections.ObjectModel.ReadOnlyCollection<EmbeddedPart>(items);
    }

    public void UpdateName(string value) => SetName(value);

    public void UpdatePrefix(string value) => SetPrefix(value);

    public void Add(EmbeddedPart part) {
        if (items == null)
            items = new global::System.Collections.Generic.List<EmbeddedPart>();
        items.Add(part);
    }

    object global::System.ICloneable.Clone() => CloneFiltered(null, null);

    public ElementGroup2 CloneFiltered(global::System.Predicate<EmbeddedPart> filter, string newName) {
        // The clone shares the same rawBytes array instance and keeps the prefix and read-only
        // flag; a null newName keeps the current name.
        var clone = new ElementGroup2(newName ?? GetName(), GetPrefix(), GetReadOnlyFlag()) {
            rawBytes = GetRawBytes()
        };

        if (items != null) {
            // With a filter, matching parts are replaced by their own filtered clones and the rest
            // are reused as they are. Without one, the clone gets a new list of the same part
            // instances. Either way the clone's list is writable, even if this group's list was
            // wrapped.
            clone.items = filter != null
                ? items.Select(part => filter(part) ? part.CloneFiltered(filter) : part).ToList()
                : new global::System.Collections.Generic.List<EmbeddedPart>(items);
        }

        return clone;
    }
}
