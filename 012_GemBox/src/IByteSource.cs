/// <summary>
/// Supplies its bytes row by row through a RowAccessor.
/// </summary>
internal interface IByteSource
{
    RowAccessor<byte> GetRows();
}
