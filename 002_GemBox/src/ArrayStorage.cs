/// <summary>
/// Maps indices and converts pixel values forward and back, with reset and index checks.
/// </summary>
internal interface ArrayStorage : IDrawingMetrics {
	int MapIndex(int index);
	PixelFormat4 ApplyTransform(PixelFormat4 value, int index);
	PixelFormat4 ApplyInverseTransform(PixelFormat4 value, int index);
	void Reset();
	bool HasIndex(int index);
}
