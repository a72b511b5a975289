/// <summary>
/// Shared fixed colours. Each opaque entry has 255 as its first argument and Transparent has all
/// four set to zero; the last three arguments match red, green and blue in the order of the names.
/// </summary>
internal static class StandardColors {
    public static readonly PaletteEntry Black = new PaletteEntry((byte)255, (byte)0, (byte)0, (byte)0);
    public static readonly PaletteEntry White = new PaletteEntry((byte)255, (byte)255, (byte)255, (byte)255);
    public static readonly PaletteEntry Red = new PaletteEntry((byte)255, (byte)255, (byte)0, (byte)0);
    public static readonly PaletteEntry Green = new PaletteEntry((byte)255, (byte)0, (byte)255, (byte)0);
    public static readonly PaletteEntry Blue = new PaletteEntry((byte)255, (byte)0, (byte)0, (byte)255);
    public static readonly PaletteEntry Yellow = new PaletteEntry((byte)255, (byte)255, (byte)255, (byte)0);
    public static readonly PaletteEntry Transparent = new PaletteEntry((byte)0, (byte)0, (byte)0, (byte)0);
}
