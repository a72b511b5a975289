internal sealed partial class GdiImageCodec : ImageCodecBase
{
}
