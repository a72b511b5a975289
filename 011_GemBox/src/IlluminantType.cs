/*
 * Nine illuminant codes as uint, Unknown at 0, then standard illuminants 1 to 8.
 */
#nullable disable

enum IlluminantType : uint
{
	Unknown = 0,
	D50 = 1,
	D65 = 2,
	D93 = 3,
	F2 = 4,
	D55 = 5,
	A = 6,
	EquiPowerE = 7,
	F8 = 8,
}
