/*
 * Declares an abstract node type that passes itself as its base's type argument.
 */
#pragma warning disable 1591
#pragma warning disable 419

internal abstract class SelfBoundNode : SelfTypedBase<SelfBoundNode> {
    /// <summary>
    /// Only derived classes in this assembly can construct it.
    /// </summary>
    private protected SelfBoundNode() {
    }
}

#pragma warning restore 419
#pragma warning restore 1591
