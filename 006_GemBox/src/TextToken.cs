/*
 * A selector that holds literal text, reports the afai kind, never resolves against a
 * configuration node, and returns its text from ToString.
 */
using System.Runtime.CompilerServices;

internal sealed class TextToken : Selector
{
    private readonly string text;

    internal TextToken(string v) => text = v;

    [SpecialName]
    public PackedVersion GetKind() => PackedVersion.afai;

    public bool TryResolve(ConfigNode node, out Selector selector)
    {
        selector = null;
        return false;
    }

    public override string ToString() => text;
}
