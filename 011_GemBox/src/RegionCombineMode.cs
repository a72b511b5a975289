/// <summary>
/// Region combine operations as uint values starting at 1: AND is 1, OR 2, XOR 3, DIFF 4 and COPY
/// 5.
/// </summary>
internal enum RegionCombineMode : uint
{
    RGN_AND = 1U,
    RGN_OR,
    RGN_XOR,
    RGN_DIFF,
    RGN_COPY
}
