/*
 * Five ways a color value is assigned, numbered 0 to 4.
 */
#nullable disable

enum ColorSource : int
{
	LeftAssigned = 0,
	RightAssigned = 1,
	ColorAssigned = 2,
	ParentAssigned = 3,
	ValueAssigned = 4,
}
