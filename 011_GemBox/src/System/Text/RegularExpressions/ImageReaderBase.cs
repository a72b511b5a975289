internal interface ImageReaderBase
{
    BoxSize GetSize();
    EncodeResult RenderAsync(DecodeBuffer p0, global::System.Threading.CancellationToken p1);
}
