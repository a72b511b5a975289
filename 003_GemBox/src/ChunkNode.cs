/// <summary>
/// Something that can turn itself into a byte array through ToBytes.
/// </summary>
internal interface ChunkNode
{
    byte[] ToBytes();
}
