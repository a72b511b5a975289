/*
 * Selector that wraps another, non-null selector, forwarding GetMetadata and placing the inner
 * selector's text between two resource strings in ToString.
 */
using System;
using GemBox.Document;

internal sealed class ForwardingWrapper : Selector
{
    private readonly Selector inner;

    public ForwardingWrapper(Selector selector)
    {
        inner = selector ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865043949));
    }

    public Selector GetInner()
    {
        return inner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PackedVersion GetMetadata()
    {
        return GetInner().GetMetadata();
    }

    public bool TryUnwrap(ConfigNode node, out Selector result)
    {
        result = !GetInner().TryUnwrap(node, out _) ? this : null;
        return result != null;
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(-1865413283) + GetInner() + ResourceStrings.GetString(-1865221033);
    }
}
