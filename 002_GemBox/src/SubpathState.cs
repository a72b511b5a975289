/// <summary>
/// Tells whether subpaths are all open, all closed, or a mix of the two.
/// </summary>
internal enum SubpathState : int {
	Open = 0,
	Closed = 1,
	Mixed = 2,
}
