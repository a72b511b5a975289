/// <summary>
/// An exception carrying either a given message or a default one from string resources.
/// </summary>
internal sealed class FontException : InvalidBoxException
{
	internal FontException(string message)
		: base(message)
	{
	}

	internal FontException()
		: base(StringResources.GetString(1104312288))
	{
	}
}
