internal abstract partial class LinkedNode<T> : cel where T : LinkedNode<T>
{
    protected LinkedNode()
    {
    }

    /// <summary>
    /// Returns null instead of a link to the awlq.abhb sentinel.
    /// </summary>
    public T GetPrevious()
    {
        if ((object)previous != null && (object)this != (object)awlq.abhb)
            return previous;
        return default(T);
    }

    /// <summary>
    /// Returns null when next is missing or is the sentinel.
    /// </summary>
    public T GetNext()
    {
        if ((object)next != null && (object)next != (object)awlq.abhb)
            return next;
        return default(T);
    }
}
