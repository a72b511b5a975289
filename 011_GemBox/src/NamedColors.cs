/// <summary>
/// Shared read-only BackgroundType values for common colors, each built once when the class is
/// first used.
/// </summary>
internal static class NamedColors {
    /// <summary>
    /// The first byte is 255 in every opaque entry and 0 only in Transparent; Red, Green and Blue
    /// each set exactly one of the last three bytes.
    /// </summary>
    public static readonly BackgroundType Black = new BackgroundType((byte)255, (byte)0, (byte)0, (byte)0);
    public static readonly BackgroundType White = new BackgroundType((byte)255, (byte)255, (byte)255, (byte)255);
    public static readonly BackgroundType Red = new BackgroundType((byte)255, (byte)255, (byte)0, (byte)0);
    public static readonly BackgroundType Green = new BackgroundType((byte)255, (byte)0, (byte)255, (byte)0);
    public static readonly BackgroundType Blue = new BackgroundType((byte)255, (byte)0, (byte)0, (byte)255);
    public static readonly BackgroundType Yellow = new BackgroundType((byte)255, (byte)255, (byte)255, (byte)0);
    public static readonly BackgroundType Transparent = new BackgroundType((byte)0, (byte)0, (byte)0, (byte)0);
}
