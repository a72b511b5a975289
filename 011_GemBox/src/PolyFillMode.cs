/*
 * Two polygon fill rules, ALTERNATE 1 and WINDING 2; zero has no member.
 */
#nullable disable

enum PolyFillMode : uint
{
	ALTERNATE = 1,
	WINDING = 2,
}
