/// <summary>
/// Shared four-component brush constants. The first component is 255 in all of them except NoInk,
/// which is all zero, and the other three components select which channels are at full value.
/// </summary>
internal static class PresetColors
{
	public static readonly Brush4 BlackInk = new Brush4(255, 0, 0, 0);
	public static readonly Brush4 AllInk = new Brush4(255, 255, 255, 255);
	public static readonly Brush4 BlueInk = new Brush4(255, 255, 0, 0);
	public static readonly Brush4 GreenInk = new Brush4(255, 0, 255, 0);
	public static readonly Brush4 DarkInk = new Brush4(255, 0, 0, 255);
	public static readonly Brush4 TripleInk = new Brush4(255, 255, 255, 0);
	public static readonly Brush4 NoInk = new Brush4(0, 0, 0, 0);
}
