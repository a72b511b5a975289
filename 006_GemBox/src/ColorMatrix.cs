/// <summary>
/// Picks the BT.709 or BT.601 coefficients for converting between color and luma-chroma values.
/// </summary>
internal enum ColorMatrix
{
	Bt709,
	Bt601
}
