using System;

/// <summary>
/// Wraps a string array. Create maps null or empty input to the shared Empty instance, so GetValues
/// never returns null. The array is stored as given, not copied.
/// </summary>
internal sealed class StringArrayHolder
{
	private readonly string[] formats;

	private StringArrayHolder(string[] formats)
	{
		this.formats = formats;
	}

	public static readonly StringArrayHolder Empty = new StringArrayHolder(Array.Empty<string>());

	public static StringArrayHolder Create(string[] newFormats)
	{
		if (newFormats is null || newFormats.Length == 0)
			return Empty;
		return new StringArrayHolder(newFormats);
	}

	public string[] GetValues() => formats;
}
