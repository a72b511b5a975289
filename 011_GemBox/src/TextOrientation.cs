/*
 * Four text orientation modes, Upright 0 through TransformRotate 3.
 */
#nullable disable

enum TextOrientation : int
{
	Upright = 0,

	Rotate = 1,

	TransformUpright = 2,

	TransformRotate = 3,
}
