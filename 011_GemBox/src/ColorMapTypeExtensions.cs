/// <summary>
/// Classifies ImageCompression values: IsRunLength is true only for the three Rle members,
/// IsSimpleMode is true for NoImage, the three plain modes and the three Rle modes, and every other
/// value gives false for both.
/// </summary>
internal static class ColorMapTypeExtensions
{
	public static bool IsRunLength(this ImageCompression imageType)
	{
		switch (imageType)
		{
			case ImageCompression.RleColorMapped:
			case ImageCompression.RleBlackAndWhite:
			case ImageCompression.RleTrueColor:
				return true;
		}

		return false;
	}

	public static bool IsSimpleMode(this ImageCompression imageType)
	{
		switch (imageType)
		{
			case ImageCompression.NoImage:
			case ImageCompression.ColorMapped:
			case ImageCompression.TrueColor:
			case ImageCompression.BlackAndWhite:
			case ImageCompression.RleColorMapped:
			case ImageCompression.RleTrueColor:
			case ImageCompression.RleBlackAndWhite:
				return true;
		}

		return false;
	}
}
