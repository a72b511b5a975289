/*
 * Ties a collection of ContainerBlock items to a DocumentState, which acts as the collection's
 * source node. A block gets this adapter as its owner when it is pushed to the front, and its
 * owner is set to null when it is detached.
 */
using System.Diagnostics;

internal sealed class ElementAdapter : ElementCollection<ContainerBlock>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DocumentState documentState;

    internal ElementAdapter(DocumentState documentState)
    {
        this.documentState = documentState;
    }

    public DocumentState GetSource()
    {
        return documentState;
    }

    private protected override ChainedNode GetSourceNode()
    {
        return GetSource();
    }

    private protected override void PushFrontCore(ContainerBlock recyclableObject)
    {
        recyclableObject.SetOwner(this);
    }

    private protected override void Detach(ContainerBlock recyclableObject)
    {
        recyclableObject.SetOwner(null);
    }
}
