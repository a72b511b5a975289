
internal interface IOptionalIndex
{
    System.Nullable<int> GetIndex();

    void SetIndex(System.Nullable<int> index);

    System.Nullable<AnchorInfo> GetAnchor();
}
