/// <summary>
/// Immutable resource holding a single string. It always reports itself read-only, and Clone
/// returns a new TextValue that shares the same string.
/// </summary>
sealed class TextValue : ResourceBase
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string text;

    public TextValue(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return this.text;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sealed override bool IsReadOnly()
    {
        return true;
    }

    public sealed override CopyResult Clone()
    {
        return new TextValue(this.GetText());
    }
}
