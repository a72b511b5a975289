/// <summary>
/// Frame source with no members beyond what FrameSourceBase provides.
/// </summary>
internal sealed class PaddedFrameSource : FrameSourceBase
{
}
