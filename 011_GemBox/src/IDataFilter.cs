/// <summary>
/// Byte transform that takes a whole buffer and returns the transformed buffer.
/// </summary>
internal interface IDataFilter
{
    byte[] Transform(byte[] data);
}
