/// <summary>
/// Holds a required label and six optional texts for a drawing style, plus a DescriptorFlags owner,
/// and derives captions and file names from them. The texts are returned exactly as stored. A file
/// name comes from the file template in one of four forms: as it is, with a caller value put in
/// place of a placeholder, with a number inserted before the extension, or with the value put in
/// first and the number then inserted.
/// </summary>
internal sealed class StyleDescriptor2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string label;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string description;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string hint;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string caption;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string prefix;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string suffix;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string fileTemplate;
    private DescriptorFlags owner;
    public StyleDescriptor2(string label, string description, string hint, string caption, string prefix, string suffix, string fileTemplate, DescriptorFlags owner) {
        // A null label throws ArgumentNullException with a parameter name from the resource table;
        // the other texts may be null.
        this.label = label ?? throw new System.ArgumentNullException(ResourceStrings.GetString(-1865084280));
        this.description = description;
        this.hint = hint;
        this.caption = caption;
        this.prefix = prefix;
        this.suffix = suffix;
        this.fileTemplate = fileTemplate;
        SetOwner(owner);
    }
    public DescriptorFlags Owner() {
        return owner;
    }
    private void SetOwner(DescriptorFlags value) {
        owner = value;
    }
    public string Label() {
        return label;
    }
    public string Description() {
        return Lookup(description, ResourceStrings.GetString(-1865084163));
    }
    public string Hint() {
        return Lookup(hint, ResourceStrings.GetString(-1865084182));
    }
    public string Caption() {
        return Lookup(caption, ResourceStrings.GetString(-1865084219));
    }
    public string Prefix() {
        return Lookup(prefix, ResourceStrings.GetString(-1865084613));
    }
    public string Suffix() {
        return Lookup(suffix, ResourceStrings.GetString(-1865084632));
    }
    /// <summary>
    /// With a non-empty suffix, the result is the suffix, a separator and the prefix, in that
    /// order, so suffix "B" and prefix "A" give "B", the separator, then "A". Otherwise only the
    /// prefix is returned, and it may be null.
    /// </summary>
    public string FullCaption() {
        string suffixText = Suffix();
        if (!string.IsNullOrEmpty(suffixText)) {
            return suffixText + ResourceStrings.GetString(-1865223597) + Prefix();
        }
        return Prefix();
    }
    public bool IsUnique() {
        return (Owner() & DescriptorFlags.Unique) != 0;
    }
    private string GetFileTemplate() {
        return Lookup(fileTemplate, ResourceStrings.GetString(-1865084555));
    }
    /// <summary>
    /// Replaces every occurrence of the placeholder string in the template with value, so it needs
    /// a non-null file template.
    /// </summary>
    private string ApplyTemplate(string value) {
        return GetFileTemplate().Replace(ResourceStrings.GetString(-1865084573), value);
    }
    /// <summary>
    /// Path.GetExtension includes the dot, so "img.png" with 3 gives "img3.png", and "img" with 3
    /// gives "img3".
    /// </summary>
    private static string AppendNumber(string fileName, int number) {
        string extension = System.IO.Path.GetExtension(fileName);
        if (!string.IsNullOrEmpty(extension)) {
            return fileName.Substring(0, fileName.Length - extension.Length) + number.ToString() + extension;
        }
        return fileName + number.ToString();
    }
    public string GetFileName() {
        return GetFileTemplate();
    }
    public string GetNumberedFileName(int number) {
        return AppendNumber(GetFileTemplate(), number);
    }
    public string GetTemplatedName(string value) {
        return ApplyTemplate(value);
    }
    public string GetTemplatedNumberedName(string value, int number) {
        return AppendNumber(ApplyTemplate(value), number);
    }
    /// <summary>
    /// Returns value unchanged, so each getter yields exactly what the constructor received,
    /// including null.
    /// </summary>
    private string Lookup(string value, string key) {
        return value;
    }
    public override string ToString() {
        // Only the label, description, hint and caption go into the format string; they are read
        // from the fields directly and formatted with the invariant culture.
        return string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865084580), new object[]{label, description, hint, caption});
    }
}
