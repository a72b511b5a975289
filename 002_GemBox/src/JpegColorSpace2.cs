/// <summary>
/// JPEG color layouts stored as bytes: YCbCr subsampling ratios, luminance, RGB and CMYK.
/// </summary>
internal enum JpegColorSpace2 : byte {
	YCbCrRatio420 = 0,
	YCbCrRatio444 = 1,
	YCbCrRatio422 = 2,
	YCbCrRatio411 = 3,
	YCbCrRatio410 = 4,
	Luminance = 5,
	Rgb = 6,
	Cmyk = 7,
}
