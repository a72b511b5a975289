/*
 * Pairs an InlineKind owner with a name that must be non-null and non-empty at construction;
 * ToString returns the name.
 */
using System;

internal sealed class TypedName
{
    private InlineKind owner;
    private string name;

    public TypedName(InlineKind resourceModel, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException(string.Empty, ResourceStrings.GetString(-1865023417));
        }

        this.SetOwner(resourceModel);
        this.SetName(value);
    }

    public InlineKind GetOwner() => this.owner;

    private void SetOwner(InlineKind value) => this.owner = value;

    public string GetName() => this.name;

    public void SetName(string value) => this.name = value;

    public override string ToString() => this.GetName();

    /// <summary>
    /// Clone goes through the constructor, so it throws if the name has since been set to null or
    /// empty.
    /// </summary>
    public TypedName Clone() => new TypedName(this.GetOwner(), this.GetName());
}
