/*
 * Four world-transform modes from 1 to 4; zero names no mode.
 */
#nullable disable

enum WorldTransformMode : uint
{
	MWT_IDENTITY = 1,
	MWT_LEFTMULTIPLY = 2,
	MWT_RIGHTMULTIPLY = 3,
	MWT_SET = 4,
}
