/// <summary>
/// Validity check, a SearchScope session, and a readable, settable uint generation counter.
/// </summary>
internal interface IUnitValue
{
    bool IsValid();

    SearchScope GetSession();

    uint GetGeneration();

    void SetGeneration(
        uint generation
    );
}
