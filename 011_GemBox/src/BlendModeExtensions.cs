/// <summary>
/// Flag tests: whether any bit of mask 3 is set, and whether HasNonDefaultBlendMode is set.
/// </summary>
internal static class BlendModeExtensions
{
	public static bool HasBlendModeBits(this RenderFlags flags)
	{
		return (flags & (RenderFlags)3) != 0;
	}

	public static bool HasCustomBlendMode(this RenderFlags flags)
	{
		return (flags & RenderFlags.HasNonDefaultBlendMode) != 0;
	}
}
