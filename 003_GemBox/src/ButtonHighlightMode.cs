/// <summary>
/// Highlight modes whose ValueLabel attributes carry the one-letter codes N, I, O, P and T; Unknown
/// is zero with a null label, so a default value has no code.
/// </summary>
internal enum ButtonHighlightMode : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    [ValueLabel("N", false)]
    None = 1,
    [ValueLabel("I", false)]
    Invert = 2,
    [ValueLabel("O", false)]
    Outline = 3,
    [ValueLabel("P", false)]
    Push = 4,
    [ValueLabel("T", false)]
    Toggle = 5,
}
