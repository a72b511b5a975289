/// <summary>
/// Exposes a float scale and a method that maps one float value to another.
/// </summary>
internal interface IPixelOperation
{
	float GetScale();
	float ApplyScale(float value);
}
