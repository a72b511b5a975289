/// <summary>
/// Wraps a string; Create maps null and empty input to the shared Empty instance, whose GetText
/// returns null.
/// </summary>
internal sealed class NullableText
{
	private NullableText( string value )
	{
		text = value;
	}

	public static readonly NullableText Empty = new NullableText( null );

	public static NullableText Create( string value )
	{
		return string.IsNullOrEmpty( value )
			       ? Empty
			       : new NullableText( value );
	}

	public string GetText()
	{
		return text;
	}

	private readonly string text;
}
