/// <summary>
/// String encodings.
/// </summary>
internal enum StringEncodingKind2 : uint
{
    /// <summary>
    /// Values must equal the Core Foundation constants of the same names.
    /// </summary>
    kCFStringEncodingUTF8 = 134217984u,
    kCFStringEncodingUTF16LE = 335544576u
}
