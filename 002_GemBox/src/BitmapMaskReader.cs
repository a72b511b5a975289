/// <summary>
/// Reads single bits from a row-major bit buffer in _bitmap, with the grid size taken from aeth and
/// aetg at construction. Seek fixes a row and a starting column. Each ReadBit then returns the bit
/// at y * width + x and moves one column right. Positions outside the grid read as 0.
/// </summary>
internal sealed class BitmapMaskReader
{
private long _x;
private long _y;
private long _width;
private long _height;
private long _rowOffset;
private bool _inBounds;
private BlockDecoder _bitmap;

public BitmapMaskReader(BlockDecoder bmp)
            {
                _bitmap = bmp;
                _height = _bitmap.aeth();
                _width = _bitmap.aetg();
            }
public void Seek(long x, long y)
            {
                _x = x;
                _y = y;
                _inBounds = true;
                if (y < 0L || y >= _height || x >= _width)
                    _inBounds = false;
                _rowOffset = y * _width;
            }
public int ReadBit()
            {
                if (!_inBounds)
                    return 0;
                // Columns left of the grid still advance. With width 8, Seek(-1, 2) first returns
                // 0, and the next read returns bit 16.
                if (_x < 0L || _x >= _width)
                {
                    _x++;
                    return 0;
                }
                return _bitmap.aesv.GetBit((int)(_rowOffset + _x++)) ? 1 : 0;
            }
}
