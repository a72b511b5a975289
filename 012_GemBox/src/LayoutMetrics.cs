/// <summary>
/// A plain mutable bag of width, height, visibility and scale, with no checks on any of them.
/// </summary>
internal sealed class LayoutMetrics
{
  internal int Width;
  internal int Height;
  internal bool Visible;
  internal float Scale;
}
