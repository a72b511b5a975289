/*
 * Four frame disposal choices, Unspecified at 0 through RestoreToPrevious at 3.
 */
#nullable disable

enum FrameDisposal : int
{
	Unspecified = 0,
	NotDispose = 1,
	RestoreToBackground = 2,
	RestoreToPrevious = 3,
}
