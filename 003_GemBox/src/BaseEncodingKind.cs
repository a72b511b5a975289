/// <summary>
/// Lists base encodings; Unknown is zero and carries a ValueLabel with a null first argument.
/// </summary>
internal enum BaseEncodingKind : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    MacRomanEncoding = 1,
    MacExpertEncoding = 2,
    WinAnsiEncoding = 3,
}
