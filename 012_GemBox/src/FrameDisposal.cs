/// <summary>
/// Frame disposal methods; Unspecified is zero and is the default.
/// </summary>
internal enum FrameDisposal : int
{
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3,
}
