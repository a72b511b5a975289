/*
 * Lists eleven PDF color space families numbered 0 to 10, with DeviceGray as default.
 */
#nullable disable

enum ColorSpace2 : int
{
	DeviceGray = 0,
	DeviceRGB = 1,
	DeviceCMYK = 2,
	CalGray = 3,
	CalRGB = 4,
	Lab = 5,
	ICCBased = 6,
	Indexed = 7,
	Pattern = 8,
	Separation = 9,
	DeviceN = 10,
}
