/// <summary>
/// Reads a counted array of ClassRecord entries starting at a table offset; each record is built
/// from the shared reader in sequence, so each record constructor leaves the reader where the next
/// record begins.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1002:Do not expose generic lists", Justification = "Internal type.")]
internal sealed class ClassDefinition
{
#nullable disable
    private readonly ClassRecord[] blocks;

    public ClassDefinition(ByteReader reader, long tableOffset)
    {
        // The seek is absolute from the start of the stream, so the count is read at tableOffset
        // whatever the reader's position was before.
        reader.lag(tableOffset, System.IO.SeekOrigin.Begin);

        ushort attachPointListCount = reader.lar();
        // A count of zero gives an empty array and no records are read.
        blocks = new ClassRecord[attachPointListCount];

        for (int i = 0; i < attachPointListCount; i++)
        {
            GetBlocks()[i] = new ClassRecord(reader, tableOffset);
        }
    }

    public ClassRecord[] GetBlocks()
    {
        return blocks;
    }
#nullable restore
}
