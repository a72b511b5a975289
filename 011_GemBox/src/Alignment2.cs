/*
 * Names five alignment positions, Center through Right, numbered 0 to 4.
 */
#nullable disable

enum Alignment2 : int
{
	Center = 0,
	Inset = 1,
	Left = 2,
	Outset = 3,
	Right = 4,
}
