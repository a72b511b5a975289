/// <summary>
/// Reports through one boolean query whether the source is enabled.
/// </summary>
internal interface ChunkSource
{
	bool IsEnabled();
}
