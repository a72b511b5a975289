/// <summary>
/// Readable record with no members; its parameterless constructor lets the base reader create it.
/// </summary>
internal sealed class EmptyRecord : ReadableBase<EmptyRecord>
{
    public EmptyRecord()
    {
    }
}
