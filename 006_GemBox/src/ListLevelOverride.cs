internal sealed partial class ListLevelOverride
{
    internal int? StartOverride;

    /// <summary>
    /// Equal when the StartOverride values match (two nulls count as equal) and noList is either
    /// the same reference or accepted by this noList's azzl. A null other gives false.
    /// </summary>
    internal bool IsSameAs(ListLevelOverride other)
    {
        if(other == null)
            return false;

        if(!(this.StartOverride == other.StartOverride))
            return false;

        if(this.noList != other.noList)
        {
            if(this.noList == null || !this.noList.azzl(other.noList))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Completes noList first if needed; the copy shares that same noList object.
    /// </summary>
    internal ListLevelOverride Clone()
    {
        if(this.noList != null)
        {
            if(!this.noList.IsCompleted())
                this.noList.Complete();
        }

        return new ListLevelOverride()
        {
            StartOverride = this.StartOverride,
            noList = this.noList,
        };
    }
}
