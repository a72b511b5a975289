/*
 * None at 0 plus three numbered edge kinds, Edge1 to Edge3, valued 1 to 3.
 */
#nullable disable

enum EdgeKind : int
{
	None = 0,
	Edge1 = 1,
	Edge2 = 2,
	Edge3 = 3,
}
