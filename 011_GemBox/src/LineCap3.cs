/*
 * Three line-end cap shapes, Flat at 0 as the default, then Round and Square.
 */
#nullable disable

enum LineCap3 : int
{
	Flat = 0,

	Round = 1,

	Square = 2,
}
