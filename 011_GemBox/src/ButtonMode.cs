/// <summary>
/// Button modes keyed by one-letter Hash codes; Unknown carries a null code.
/// </summary>
internal enum ButtonMode
{
    [Hash(null, false)]
    Unknown,

    [Hash("N", false)]
    None,

    [Hash("I", false)]
    Invert,

    [Hash("O", false)]
    Outline,

    [Hash("P", false)]
    Push,

    [Hash("T", false)]
    Toggle,
}
