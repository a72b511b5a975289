/// <summary>
/// Checks once, during type initialization, whether the SkiaSharp assembly can be loaded. The
/// result is exposed through IsSupported and IsAvailable, and ThrowIfUnsupported raises an error
/// when it is unavailable.
/// </summary>
internal static class BitmapProbe
{
	public static readonly bool IsSupported = BitmapProbe.CheckSupported();
	/// <summary>
	/// Only a FileNotFoundException whose file name begins with the resource prefix counts as
	/// unsupported. Any other exception escapes from the static initializer and surfaces as a
	/// TypeInitializationException.
	/// </summary>
	private static bool CheckSupported()
	{
		try
		{
			return BitmapProbe.ProbeSkia();
		}
		catch (System.IO.FileNotFoundException exception) when (exception.FileName != null && exception.FileName.StartsWith(StringResources.GetString(1104276437), System.StringComparison.Ordinal))
		{
			return false;
		}
	}

	private static bool ProbeSkia()
	{
		// typeof never returns null, so the work lies in resolving the type, which is what loads
		// the assembly.
		return typeof(SkiaSharp.SKCanvas) != null;
	}

	public static bool IsAvailable()
	{
		return BitmapProbe.IsSupported;
	}

	public static void ThrowIfUnsupported()
	{
		if (!BitmapProbe.IsSupported)
		{
			// The thrown exception carries a help link taken from the resources.
			throw new System.NotSupportedException(StringResources.GetString(1104276431))
			{
				HelpLink = StringResources.GetString(1104275594),
			};
		}
	}
}
