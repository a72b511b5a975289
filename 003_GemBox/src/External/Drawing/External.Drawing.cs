/*
 * Declares drawing options for gradient direction, matrix multiplication order, page direction,
 * smoothing, string alignment and string format flags, with no behavior of their own.
 */
using System;

namespace External.Drawing
{
    internal enum XLinearGradientMode
    {
        Horizontal,
        Vertical,
        ForwardDiagonal,
        BackwardDiagonal
    }
    internal enum XMatrixOrder
    {
        Prepend,
        Append
    }
    internal enum XPageDirection
    {
        Downwards,
        Upwards
    }
    /// <summary>
    /// These values are not single bits, so OR-ing them can land on another member: HighSpeed |
    /// HighQuality gives 3, which is None.
    /// </summary>
    [Flags]
    internal enum XSmoothingMode
    {
        Invalid = -1,
        Default = 0,
        HighSpeed = 1,
        HighQuality = 2,
        None = 3,
        AntiAlias = 4
    }
    internal enum XStringAlignment
    {
        Near,
        Center,
        Far
    }
    [Flags]
    internal enum XStringFormatFlags
    {
        MeasureTrailingSpaces = 2048
    }
}
