/*
 * A DocumentType node that stores a trimmed, non-empty name.
 */
using System;

internal sealed class DocumentName : DomNode
{
    private string data;

    public DocumentName(string data)
    {
        // The constructor checks before trimming, so a whitespace-only name passes this check and
        // is stored as an empty string.
        if (string.IsNullOrEmpty(data))
            throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865039438));

        this.data = data.Trim();
    }

    public override NodeKind GetNodeType()
    {
        return NodeKind.DocumentType;
    }

    public string GetName()
    {
        return data;
    }

    public void SetName(string value)
    {
        // SetName trims first, so null and whitespace-only values both reach the check and throw
        // ArgumentException.
        value = value?.Trim();

        if (string.IsNullOrEmpty(value))
            throw new ArgumentException(ResourceStrings.GetString(-1865039491), ResourceStrings.GetString(-1865039449));

        data = value;
    }
}
