/// <summary>
/// A cursor holding an int index that can be read, set, reset or flushed.
/// </summary>
internal interface ICursorState
{
    int GetIndex();

    void SetIndex(int index);

    void Reset();

    void Flush();
}
