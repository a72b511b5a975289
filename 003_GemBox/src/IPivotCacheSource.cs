
internal interface IPivotCacheSource
{
    int GetFieldCount();

    Header GetRowField();

    Header GetColumnField();

    Header GetDataField();

    int GetItemCount();

    PixelBuffer2<PivotItem> GetItems();
}
