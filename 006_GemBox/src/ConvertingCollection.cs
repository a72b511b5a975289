/// <summary>
/// Presents a PdfArray as a collection of T: stored operands become items through the toItem
/// delegate, and items become operands through toKey, with the requirement passed on to the base.
/// The constructor also stores itself in the array's cyty field, and Source and SourceInternal both
/// return that same array.
/// </summary>
internal sealed class ConvertingCollection<T> : EntryCollectionBase<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Func<Operand, T> toItem;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Func<T, Operand> toKey;

    public ConvertingCollection(PdfArray array, System.Func<Operand, T> toItem, System.Func<T, Operand> toKey, RequirementWrapper requirement = default)
        : base(requirement)
    {
        this.array = array;
        this.array.cyty = this;
        this.toItem = toItem;
        this.toKey = toKey;
    }

    internal override sealed DataSource2 Source => this.array;

    [System.Runtime.CompilerServices.SpecialName]
    internal override sealed PdfArray SourceInternal() => this.array;

    private protected sealed override T ToItem(Operand key)
        => this.toItem.Invoke(key);

    private protected sealed override Operand ToKey(T item)
        => this.toKey(item);
}
