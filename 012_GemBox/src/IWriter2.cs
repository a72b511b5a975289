/// <summary>
/// Writes from a read-only buffer that is passed by in reference.
/// </summary>
internal interface IWriter2
{
    void Write(
        in IReadOnlyBuffer source
    );
}
