/// <summary>
/// Copy contract: a capability check, copy from an object, clone, and equality members.
/// </summary>
internal interface ICopyable
{
    bool CanCopy();

    void CopyFrom(
        object source
    );

    object Copy();

    bool Equals(
        object obj
    );

    int GetHashCode();
}
