internal abstract partial class RelationNode<T0> : NodeBase where T0 : RelationNode<T0>
{
    protected RelationNode()
    {
    }

    /// <summary>
    /// Returns sup, or default when sup is null or this node is NodeSentinels.wnz itself.
    /// </summary>
    public T0 GetSuperior()
    {
        T0 result;
        if ((object)sup != null && (object)this != (object)NodeSentinels.wnz)
        {
            result = sup;
        }
        else
        {
            result = default;
        }

        return result;
    }

    /// <summary>
    /// Returns suq, or default when suq is null or is NodeSentinels.wnz, so this method never hands
    /// out wnz.
    /// </summary>
    public T0 GetSubordinate()
    {
        T0 result;
        if ((object)suq != null && (object)suq != (object)NodeSentinels.wnz)
        {
            result = suq;
        }
        else
        {
            result = default;
        }

        return result;
    }
}
