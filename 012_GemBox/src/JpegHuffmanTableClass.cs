/// <summary>
/// Four JPEG Huffman table kinds: DC and AC, for luminance and for chrominance.
/// </summary>
internal enum JpegHuffmanTableClass
{
    LuminanceDC = 0,
    LuminanceAC = 1,
    ChrominanceDC = 2,
    ChrominanceAC = 3,
}
