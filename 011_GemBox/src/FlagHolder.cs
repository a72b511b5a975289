/*
 * Copies the constructor argument into the inherited flag field.
 */
#region FlagHolder<T>

internal sealed class FlagHolder<T> : FlagHolderBase<T> where T : unmanaged, IConstraint<T>
{
    public FlagHolder(bool ignoreTextBoxLinks)
    {
        flag = ignoreTextBoxLinks;
    }
}

#endregion
