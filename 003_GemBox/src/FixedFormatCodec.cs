/// <summary>
/// Fixes BufferStateBase to the Digit class, the value 7 and six flags, and adds no members of its
/// own.
/// </summary>
internal sealed class FixedFormatCodec : BufferStateBase {
    internal FixedFormatCodec() : base(
        CharClass.Digit,
        7,
        true,
        false,
        false,
        true,
        false,
        false
    ) {}
}
