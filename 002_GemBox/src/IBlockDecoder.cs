/// <summary>
/// GetBlockSize gives the number of bytes DecodeBlock expects in one span.
/// </summary>
internal interface IBlockDecoder
{
int GetBlockSize();
INamedResource DecodeBlock(System.ReadOnlySpan<byte> data);
}
