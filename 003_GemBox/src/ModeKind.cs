/// <summary>
/// Closed set of three instances with codes 1 to 3, each registered by its own constructor so
/// FromCode returns the shared instance.
/// </summary>
internal sealed class ModeKind
{
	public static ModeKind Single;

	public static ModeKind Double;

	public static ModeKind Triple;

	private int code;

	private static ModeKind[] instances;

	static ModeKind()
	{
		instances = new ModeKind[4];
		Single = new ModeKind(1);
		Double = new ModeKind(2);
		Triple = new ModeKind(3);
	}

	private ModeKind(int code)
	{
		this.code = code;
		instances[GetCode()] = this;
	}

	public int GetCode()
	{
		return code;
	}

	/// <summary>
	/// Code 0 returns null, and codes outside 0 to 3 throw IndexOutOfRangeException.
	/// </summary>
	public static ModeKind FromCode(int code)
	{
		return instances[code];
	}
}
