/// <summary>
/// Byte-backed encoding styles; Plain is zero and is the default.
/// </summary>
internal enum EncodingStyle : byte
{
    Plain = 0,
    Binary = 1,
}
