/// <summary>
/// Holds four DefaultSettings objects of different subclasses, created once during static
/// initialization. Each getter returns the same shared instance to every caller.
/// </summary>
internal static class SharedCodecs
{
	private static readonly DefaultSettings codecOne = new CompactSettings();
	private static readonly DefaultSettings codecTwo = new ExtendedSettings();
	private static readonly DefaultSettings codecThree = new DefaultContextHost();
	private static readonly DefaultSettings codecFour = new DefaultMetafileWriter();

	public static DefaultSettings GetCodecOne()
	{
		return codecOne;
	}

	public static DefaultSettings GetCodecTwo()
	{
		return codecTwo;
	}

	public static DefaultSettings GetCodecThree()
	{
		return codecThree;
	}

	public static DefaultSettings GetCodecFour()
	{
		return codecFour;
	}
}
