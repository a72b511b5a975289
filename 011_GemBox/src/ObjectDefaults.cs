/// <summary>
/// Hands out shared Brush2 values held in static readonly fields. The fields are filled once when
/// the type initializes, so each getter returns the same stored value on every call. Two values
/// come from default struct values; the rest are resampling kernels: bicubic variants, several
/// Lanczos sizes, an identity and a linear fade.
/// </summary>
internal static class ObjectDefaults
{
	public static Brush2 GetNullValue()
	{
		return ObjectDefaults.nullValue;
	}

	public static Brush2 GetUnsetValue()
	{
		return ObjectDefaults.unsetValue;
	}

	public static Brush2 GetDefaultA()
	{
		return ObjectDefaults.catmullRom;
	}

	public static Brush2 GetDefaultB()
	{
		return ObjectDefaults.hermite;
	}

	public static Brush2 GetDefaultC()
	{
		return ObjectDefaults.lanczos2;
	}

	public static Brush2 GetDefaultD()
	{
		return ObjectDefaults.lanczos;
	}

	public static Brush2 GetDefaultE()
	{
		return ObjectDefaults.lanczos5;
	}

	public static Brush2 GetDefaultF()
	{
		return ObjectDefaults.lanczos8;
	}

	public static Brush2 GetDefaultG()
	{
		return ObjectDefaults.mitchell;
	}

	public static Brush2 GetDefaultH()
	{
		return ObjectDefaults.identity;
	}

	public static Brush2 GetDefaultI()
	{
		return ObjectDefaults.robidoux;
	}

	public static Brush2 GetDefaultJ()
	{
		return ObjectDefaults.robidouxSharp;
	}

	public static Brush2 GetDefaultK()
	{
		return ObjectDefaults.bSpline;
	}

	public static Brush2 GetDefaultL()
	{
		return ObjectDefaults.linearFade;
	}

	public static Brush2 GetDefaultM()
	{
		return ObjectDefaults.lanczos3;
	}

	private static readonly Brush2 nullValue = default(exc);

	private static readonly Brush2 unsetValue = default(iii);

	private static readonly Brush2 catmullRom = BicubicKernel.CatmullRom;

	private static readonly Brush2 hermite = BicubicKernel.Hermite;

	private static readonly Brush2 lanczos2 = LanczosKernel.Lanczos2;

	private static readonly Brush2 lanczos = LanczosKernel.cbde;

	private static readonly Brush2 lanczos5 = LanczosKernel.Lanczos5;

	private static readonly Brush2 lanczos8 = LanczosKernel.Lanczos8;

	private static readonly Brush2 mitchell = BicubicKernel.Mitchell;

	private static readonly Brush2 identity = default(IdentityTransform);

	private static readonly Brush2 robidoux = BicubicKernel.Robidoux;

	private static readonly Brush2 robidouxSharp = BicubicKernel.RobidouxSharp;

	private static readonly Brush2 bSpline = BicubicKernel.BSpline;

	private static readonly Brush2 linearFade = default(LinearFade);

	private static readonly Brush2 lanczos3 = default(Lanczos3Kernel);
}
