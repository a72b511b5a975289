/// <summary>
/// How a frame is disposed; Unspecified, at 0, is the default.
/// </summary>
internal enum FrameDisposalMethod
{
    Unspecified,
    NotDispose,
    RestoreToBackground,
    RestoreToPrevious,
}
