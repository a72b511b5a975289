internal sealed partial class LayoutCopier<TMapper, TItem> : CopyOperationBase<TItem> where TMapper : struct, ILayoutMapper where TItem : unmanaged, IItemKey<TItem>
{
    /// <summary>
    /// Keeps the mapper and caches its descriptor once, so GetDescriptor returns the stored value
    /// without calling the mapper again.
    /// </summary>
    public LayoutCopier(CopyContext context, TMapper mapper, TargetBuffer<TItem> buffer, WorkScheduler scheduler) : base(context, buffer, scheduler)
    {
        tta = mapper;
        ttb = mapper.__naeafe4ba1fb86a98069ba7f2();
    }

    protected override LayoutDescriptor GetDescriptor()
    {
        return ttb;
    }

    /// <summary>
    /// Walks every source element with one cursor, asks the mapper where it goes and writes it to
    /// the target at the mapped cursor's chnr and chnt positions.
    /// </summary>
    protected override void CopyBlock(Matrix<TItem> source, Matrix<TItem> target)
    {
        int index;
        MatrixRows<TItem> rows = source.cxqm;
        IndexCursor cursor = default(IndexCursor);

        cursor.chnu(0);

        while (cursor.chnt() < source.ozi())
        {
            // The row span is fetched once per outer step and indexed by chnr inside.
            System.Span<TItem> row = rows.akry(cursor.chnt());
            IndexCursor mapped;

            // Resetting the inner position to 0 each row is needed, or only the first row would be
            // copied.
            cursor.chns(0);

            while (cursor.chnr() < source.ozg())
            {
                // The mapper is called on a local copy, so any change it makes to itself never
                // reaches tta.
                TMapper mapper = tta;
                mapped = mapper.__n539b44325ba543f72d906a0c(cursor);

                target[mapped.chnr(), mapped.chnt()] = row[cursor.chnr()];

                index = cursor.chnr();
                cursor.chns(index + 1);
            }

            index = cursor.chnt();
            cursor.chnu(index + 1);
        }
    }
}
