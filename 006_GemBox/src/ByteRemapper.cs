/// <exclude/>
internal sealed class ByteRemapper : DecodeHints
{
    public ByteRemapper(ColorValue2[] colors, byte[] alphas, ColorValue2 mainColor)
    {
        // aykj's out bytes are reordered so its first value becomes hjx's last; when aykj returns
        // false the field keeps its default.
        if (mainColor.aykj(out byte m0, out byte m1, out byte m2, out byte m3))
            _mainColor = new hjx(m1, m2, m3, m0);

        _maskColors = new hjx[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i].aykj(out byte x0, out byte x1, out byte x2, out byte x3))
                _maskColors[i] = new hjx(x1, x2, x3, i < alphas.Length ? alphas[i] : x0);
        }
    }

    private readonly hjx _mainColor;
    private readonly hjx[] _maskColors;

    /// <summary>
    /// Set to true by ProcessBlock and never cleared within this class; IsOverflowed reports it.
    /// </summary>
    private bool _dataMayUseMask;

    public bool IsOverflowed()
    {
        return _dataMayUseMask;
    }

    public ColorValue2[] ExportMappings()
    {
        var result = new ColorValue2[_maskColors.Length];
        for (int i = 0; i < result.Length; i++)
        {
            var color = _maskColors[i];
            result[i] = new ColorValue2(color.bppe, color.bppb, color.bppc, color.bppd);
        }

        return result;
    }

    public override void ProcessBlock(byte[] data, int offset, int width, int height)
    {
        int yy = offset, xx, srcColorIndex;
        hjx color;
        var dataAsBits = new BitReader1(data, offset, 7);

        for (int yIndex = 0; yIndex < height; yIndex++)
        {
            for (xx = 0; xx < width; xx++)
            {
                // yy walks the source one byte per pixel with no row padding, so row r, column c
                // is read from offset + r*width + c; with width 3 the second row starts at offset
                // + 3.
                srcColorIndex = data[yy];
                // Indices past the palette get bit 1, the same as an entry whose bppe is zero.
                if (srcColorIndex < _maskColors.Length)
                {
                    color = _maskColors[srcColorIndex];
                    if (color.bppe == 0)
                    {
                        dataAsBits.__ne89cabdc91a8ad4c4427a45d(1);
                        _dataMayUseMask = true;
                    }
                    else
                    {
                        dataAsBits.__ne89cabdc91a8ad4c4427a45d(0);
                        if (color.bppe < 0xFF)
                            _maskColors[srcColorIndex] = color.bppf(_mainColor);
                    }
                }
                else
                {
                    dataAsBits.__ne89cabdc91a8ad4c4427a45d(1);
                    _dataMayUseMask = true;
                }

                yy++;
                dataAsBits.__n8f6c5363ea4ee2201d542be8();
            }

            dataAsBits.awcm(1);
        }
    }
}
