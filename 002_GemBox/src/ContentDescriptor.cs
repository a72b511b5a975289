/// <summary>
/// Holds one content item and can only be created through its four factory methods, since the
/// constructor and every setter are private. Each factory sets the kind and just the fields of its
/// variant, leaving the rest null. Text, indexed and localized items take their kind from fixed
/// resource strings, while binary items use the kind the caller passes in.
/// </summary>
internal sealed class ContentDescriptor {
    /// <summary>
    /// Set once in the constructor and never changed; the other fields are only written by the
    /// factory that created the instance.
    /// </summary>
    private readonly string kind;
    private string text;
    private string name;
    private int[] indices;
    private string path;
    private string locale;
    private string description;
    private byte[] data;
    private ContentDescriptor(string kind) {
        this.kind = kind;
    }
    public string GetKind() {
        return kind;
    }
    public string GetText() {
        return text;
    }
    private void SetText(string value) {
        text = value;
    }
    public string GetName() {
        return name;
    }
    private void SetName(string value) {
        name = value;
    }
    public int[] GetIndices() {
        return indices;
    }
    private void SetIndices(int[] value) {
        indices = value;
    }
    public string GetPath() {
        return path;
    }
    private void SetPath(string value) {
        path = value;
    }
    public string GetLocale() {
        return locale;
    }
    private void SetLocale(string value) {
        locale = value;
    }
    public string GetDescription() {
        return description;
    }
    private void SetDescription(string value) {
        description = value;
    }
    public byte[] GetData() {
        return data;
    }
    private void SetData(byte[] value) {
        data = value;
    }
    public static ContentDescriptor CreateText(string text) {
        ContentDescriptor descriptor = new ContentDescriptor(ResourceStrings.ResolveString(1898328092));
        descriptor.SetText(text);
        return descriptor;
    }
    /// <summary>
    /// The indices array is stored as given, without a copy, so GetIndices returns that same array
    /// and changes made through it are visible here.
    /// </summary>
    public static ContentDescriptor CreateIndexed(string name, int[] indices, string path) {
        ContentDescriptor descriptor = new ContentDescriptor(ResourceStrings.ResolveString(1898328124));
        descriptor.SetName(name);
        descriptor.SetIndices(indices);
        descriptor.SetPath(path);
        return descriptor;
    }
    public static ContentDescriptor CreateLocalized(string locale, string description) {
        ContentDescriptor descriptor = new ContentDescriptor(ResourceStrings.ResolveString(1898328156));
        descriptor.SetLocale(locale);
        descriptor.SetDescription(description);
        return descriptor;
    }
    /// <summary>
    /// The kind comes straight from the caller, so it need not match any of the three
    /// resource-string kinds used above; the data array is kept without copying.
    /// </summary>
    public static ContentDescriptor CreateBinary(string kind, byte[] data) {
        ContentDescriptor descriptor = new ContentDescriptor(kind);
        descriptor.SetData(data);
        return descriptor;
    }
}
