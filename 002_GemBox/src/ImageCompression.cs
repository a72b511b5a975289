/// <summary>
/// Image compression choices: NoCompression at 0 or WebpLosslessCompression at 1.
/// </summary>
internal enum ImageCompression : int {
	NoCompression = 0,
	WebpLosslessCompression = 1,
}
