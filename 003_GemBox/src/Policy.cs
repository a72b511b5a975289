/// <summary>
/// Disposal policy: unspecified, do not dispose, restore to background or restore to previous.
/// </summary>
internal enum Policy
{
  Unspecified,
  NotDispose,
  RestoreToBackground,
  RestoreToPrevious,
}
