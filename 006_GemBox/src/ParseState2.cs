/// <summary>
/// Holds an owner reference, a flag and a counter. The counter changes only through NextIndex,
/// which increments first and returns the new value (0 becomes 1), and ResetIndex, which sets it to
/// 0 and returns 0.
/// </summary>
internal class ParseState2
{
    private ImageEncoder3 owner;
    private int index;
    private bool flag;

    public ParseState2()
    {
    }

    public ImageEncoder3 GetOwner()
    {
        return owner;
    }

    public void SetOwner(ImageEncoder3 value)
    {
        owner = value;
    }

    public int GetIndex()
    {
        return index;
    }

    private void SetIndex(int value)
    {
        index = value;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    public int NextIndex()
    {
        int next = GetIndex() + 1;
        SetIndex(next);
        return next;
    }

    public int ResetIndex()
    {
        SetIndex(0);
        return 0;
    }
}
