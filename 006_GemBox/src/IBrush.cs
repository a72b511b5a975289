/// <summary>
/// Supplies a line spacing and scales a float value.
/// </summary>
internal interface IBrush
{
	float GetLineSpacing();

	float ScaleValue(float value);
}
