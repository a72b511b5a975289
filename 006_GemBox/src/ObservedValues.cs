/*
 * Holds a name and a timestamp in SizedNode slots that are supplied from outside through BindName
 * and BindTimestamp. Getters read the bound node and setters write through the base SetTypedValue,
 * so binding must happen before either is used.
 */
using System;

internal sealed class ObservedValues : EditableTextBase
{
    private SizedNode<string> name;

    private SizedNode<DateTime> timestamp;

    public ObservedValues(AddressHeader a)
        : base(false, a)
    {
    }

    public string GetName()
    {
        return name.GetValue();
    }

    public void SetName(string a)
    {
        // Null and empty names are rejected with ArgumentException; the timestamp setter has no
        // such check.
        if (string.IsNullOrEmpty(a))
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865039491), ResourceStrings.GetString(-1865055467));
        }

        this.SetTypedValue(name, a);
    }

    public DateTime GetTimestamp()
    {
        return timestamp.GetValue();
    }

    public void SetTimestamp(DateTime a)
    {
        this.SetTypedValue(timestamp, a);
    }

    public void BindName(SizedNode<string> a)
    {
        name = a;
    }

    public void BindTimestamp(SizedNode<DateTime> a)
    {
        timestamp = a;
    }
}
