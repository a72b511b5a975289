/// <summary>
/// Two compression choices: None, which is zero and the default, or Standard.
/// </summary>
internal enum CompressionMode2
{
	None = 0,
	Standard = 1,
}
