/// <summary>
/// Anything whose level can be set from a single int value.
/// </summary>
internal interface ILevelSettable
{
    void SetLevel(int level);
}
