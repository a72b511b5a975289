/// <summary>
/// Frame disposal kinds valued 0 to 3, in the same order GIF uses for its disposal codes.
/// </summary>
internal enum FrameDisposalMethod
{
    Unspecified,
    NotDispose,
    RestoreToBackground,
    RestoreToPrevious
}
