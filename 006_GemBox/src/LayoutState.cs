/// <summary>
/// Plain mutable holder of an index, a length, an enabled flag and a scale, with no behaviour of
/// its own.
/// </summary>
internal sealed class LayoutState
{
	internal int Index;
	internal int Length;
	internal bool IsEnabled;
	internal float Scale;
}
