/// <summary>
/// Four rendering intents, with Unknown at zero carrying a null ValueLabel.
/// </summary>
internal enum RenderingIntentKind : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    AbsoluteColorimetric = 1,
    RelativeColorimetric = 2,
    Saturation = 3,
    Perceptual = 4,
}
