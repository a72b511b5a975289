/*
 * Holds a name that the constructor requires to be non-null and non-empty; SetName does no such
 * check, so a later call can store any value.
 */
using System;

internal sealed class NonEmptyName
{
    private string name;

    public NonEmptyName(string label)
    {
        if (string.IsNullOrEmpty(label))
            throw new ArgumentException(string.Empty, nameof(label));

        this.SetName(label);
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public override string ToString()
    {
        return this.GetName();
    }
}
