/// <summary>
/// Chooses whether a path acts as the subject or as the clip.
/// </summary>
internal enum PathTarget : int {
	Subject = 0,
	Clip = 1,
}
