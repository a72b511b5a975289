/// <summary>
/// Something that can be reset.
/// </summary>
internal interface IResettable3
{
    /// <summary>
    /// Returns void, so the reset acts on this object.
    /// </summary>
    void Reset();
}
