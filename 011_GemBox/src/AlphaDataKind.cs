/// <summary>
/// Specifies the alpha status of the image.
/// </summary>
internal enum AlphaDataKind
{
	/// <summary>
	/// Zero is the default, so unset alpha data reads as unspecified.
	/// </summary>
	UnspecifiedData = 0,
	
	AssociatedAlphaData = 1,
	
	UnassociatedAlphaData = 2,
}
