/// <summary>
/// Display policy choices, each tagged with a one-letter label: A, B, S or N.
/// </summary>
internal enum DisplayPolicy
{
  [ValueLabel("A", false)] Always,
  [ValueLabel("B", false)] ContentTooBig,
  [ValueLabel("S", false)] ContentTooSmall,
  [ValueLabel("N", false)] Never,
}
