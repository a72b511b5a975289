/// <summary>
/// Mutable holder for an integer level and a boolean flag, each read and written through a getter
/// and setter.
/// </summary>
internal sealed class LevelState
{
    private int level;
    private bool flag;

    public LevelState()
    {
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }
}
