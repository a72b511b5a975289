/// <summary>
/// A mutable holder for a start index, an end index and an ExtraState value. Clone returns a new
/// instance with the same three values through the private copy constructor, so a later setter call
/// on either copy leaves the other unchanged.
/// </summary>
sealed class IndexRangeState : IChainable
{
    int firstRow;
    int count;
    ExtraState type;

    public IndexRangeState ()
    {
    }

    IndexRangeState (IndexRangeState other)
    {
        SetStartIndex (other.GetStartIndex ());
        SetEndIndex (other.GetEndIndex ());
        SetState (other.GetState ());
    }

    public int GetStartIndex ()
    {
        return firstRow;
    }

    public void SetStartIndex (int value)
    {
        firstRow = value;
    }

    public int GetEndIndex ()
    {
        return count;
    }

    public void SetEndIndex (int value)
    {
        count = value;
    }

    public ExtraState GetState ()
    {
        return type;
    }

    public void SetState (ExtraState value)
    {
        type = value;
    }

    public IChainable Clone ()
    {
        return new IndexRangeState (this);
    }
}
