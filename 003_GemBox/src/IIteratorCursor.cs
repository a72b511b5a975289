/// <summary>
/// Reports whether it is dirty, captures its state as an object, and restores.
/// </summary>
internal interface IIteratorCursor
{
    bool IsDirty();
    object GetState();
    void Restore();
}
