/// <summary>
/// Returns one value that is created once, by jhb.bzrm() when the class first initializes, to every
/// caller.
/// </summary>
static class DefaultHolder2
{
	private static readonly an defaultValue = jhb.bzrm();

	public static an GetDefault()
	{
		return defaultValue;
	}
}
