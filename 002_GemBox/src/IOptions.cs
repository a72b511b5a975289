/// <summary>
/// Holds an owner codec, an active flag and a counter that only Increment and Reset change.
/// Increment returns the new count, so the first call after Reset gives 1, and Reset returns 0.
/// </summary>
internal class IOptions
{
    ImageCodecBase owner;
    int counter;
    bool isActive;

    public IOptions()
    {
    }

    public ImageCodecBase Owner() => owner;

    public void SetOwner(ImageCodecBase value) => owner = value;

    public int Counter() => counter;

    void SetCounter(int value) => counter = value;

    public bool IsActive() => isActive;

    public void SetActive(bool value) => isActive = value;

    public int Increment()
    {
        var index = Counter() + 1;
        SetCounter(index);
        return index;
    }

    public int Reset()
    {
        SetCounter(0);
        return 0;
    }
}
