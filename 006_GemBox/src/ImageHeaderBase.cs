using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal abstract class ImageHeaderBase
{
    public int Depth;
    public int Width;
    public int Height;
    public int Stride;
    public int Offset;
    public int Padding;
    public bool IsPlanar;

    public abstract int GetColorType();

    public abstract object GetRawData();

    public abstract void SetRawData(object value);

    protected ImageHeaderBase()
    {
    }

    /// <summary>
    /// Codes 3 and 4 both map to 32 bits. Code 2 and any other unlisted code throw an exception.
    /// </summary>
    public static int BitsFromCode(int code)
    {
        switch (code)
        {
            case 0:
                return 8;
            case 1:
                return 16;
            case 3:
            case 4:
                return 32;
            default:
                throw new ArgumentException();
        }
    }

    public override string ToString()
    {
        // An unrecognised colour type leaves the label empty instead of failing.
        string colorType = string.Empty;
        switch (GetColorType())
        {
            case 0:
                colorType = ResourceStrings.GetString(-1865202039);
                break;
            case 1:
                colorType = ResourceStrings.GetString(-1865201947);
                break;
            case 3:
                colorType = ResourceStrings.GetString(-1865201943);
                break;
            case 4:
                colorType = ResourceStrings.GetString(-1865201957);
                break;
        }
        return ResourceStrings.GetString(-1865201969) + Depth.ToString() +
            ResourceStrings.GetString(-1865220891) + Width.ToString() +
            ResourceStrings.GetString(-1865202396) + Height.ToString() +
            ResourceStrings.GetString(-1865202412) + Stride.ToString() +
            ResourceStrings.GetString(-1865202428) + IsPlanar.ToString() +
            ResourceStrings.GetString(-1865202305) + Offset.ToString() +
            ResourceStrings.GetString(-1865202321) + Padding.ToString() +
            ResourceStrings.GetString(-1865202352) + colorType;
    }
}
