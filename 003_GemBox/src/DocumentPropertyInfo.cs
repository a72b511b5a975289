/*
 * Describes a document property: title, subject, enabled and optional flags, and the built-in
 * property it refers to. All of these are set once by the constructor through private setters and
 * can only be read afterwards.
 */
using BuiltInDocumentProperties = GemBox.Spreadsheet.BuiltInDocumentProperties;

internal sealed class DocumentPropertyInfo
{
    private string title;
    private string subject;
    private bool isEnabled;
    private BuiltInDocumentProperties builtInProperties;
    private bool isOptional;

    public DocumentPropertyInfo(string title, string subject, bool isEnabled, BuiltInDocumentProperties builtInProperties, bool isOptional = false)
    {
        SetTitle(title);
        SetSubject(subject);
        SetIsEnabled(isEnabled);
        SetBuiltInProperties(builtInProperties);
        SetIsOptional(isOptional);
    }

    public string GetTitle() { return title; }

    private void SetTitle(string value) { title = value; }

    public string GetSubject() { return subject; }

    private void SetSubject(string value) { subject = value; }

    public bool GetIsEnabled() { return isEnabled; }

    private void SetIsEnabled(bool value) { isEnabled = value; }

    public BuiltInDocumentProperties GetBuiltInProperties() { return builtInProperties; }

    private void SetBuiltInProperties(BuiltInDocumentProperties value) { builtInProperties = value; }

    public bool GetIsOptional() { return isOptional; }

    private void SetIsOptional(bool value) { isOptional = value; }

    /// <summary>
    /// A non-empty subject gives the subject, a separator label from the string table, then the
    /// title; a null or empty subject gives the title alone, so subject "" with title T yields just
    /// T.
    /// </summary>
    public string FullName()
    {
        if (!string.IsNullOrEmpty(GetSubject()))
            return GetSubject() + StringTable.GetLabel(-535622782) + GetTitle();
        else
            return GetTitle();
    }
}
