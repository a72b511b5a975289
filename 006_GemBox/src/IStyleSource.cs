/// <summary>
/// Style source that gives an optional BitsPerPixel, an enabled flag and a color space.
/// </summary>
internal interface IStyleSource
{
	BitsPerPixel? GetNullableKind();

	bool IsEnabled();

	ColorSpace4 GetColorSpace();
}
