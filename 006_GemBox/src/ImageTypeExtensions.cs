/// <summary>
/// Classifies ImageType values. The three Rle members count as run-length, and a type counts as
/// known when it is run-length or no greater than BlackAndWhite in enum order.
/// </summary>
internal static class ImageTypeExtensions
{
	public static bool IsRunLengthType(this ImageType imageType)
	{
		switch (imageType)
		{
		case ImageType.RleColorMapped:
		case ImageType.RleBlackAndWhite:
		case ImageType.RleTrueColor:
			break;
		default:
			return false;
		}
		return true;
	}

	public static bool IsKnownImageType(this ImageType imageType)
	{
		if (imageType <= ImageType.BlackAndWhite || imageType.IsRunLengthType())
		{
			return true;
		}
		return false;
	}
}
