/*
 * Lists five arrow-head shapes numbered 0 to 4, with Arrow as the zero default.
 */
#nullable disable

enum ArrowHeadType : int
{
	Arrow = 0,
	Diamond = 1,
	Oval = 2,
	Stealth = 3,
	Triangle = 4,
}
