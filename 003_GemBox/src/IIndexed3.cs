/// <summary>
/// Gets and sets an integer index on the implementing object.
/// </summary>
internal interface IIndexed3
{
    int GetIndex();
    void SetIndex(int index);
}
