/// <summary>
/// Surface reporting layout and content sizes, emptiness, a page for an offset with its remaining
/// space, and new blocks.
/// </summary>
internal interface IDrawingSurface
{
    LineBreakOpportunity GetLayoutSize();

    LineBreakOpportunity GetContentSize();

    bool IsEmpty();

    PageSize GetPageSize(double offset, out double remaining);

    Bounds3 CreateBlock(bool flag);
}
