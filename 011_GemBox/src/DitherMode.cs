/*
 * Three dithering choices numbered from 1, so the zero default matches no named member.
 */
#nullable disable

enum DitherMode : int
{
	None = 1,
	Ordered = 2,
	Random = 3,
}
