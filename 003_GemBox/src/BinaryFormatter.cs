using System;

internal static class BinaryFormatter
{
    #region Methods
    #region Public
    /// <summary>
    /// Zeros are added on the right, not the left, so ToBinaryPadded(5, 5) gives "10100". A
    /// negative int gives its full 32-digit two's-complement form, which is already wider than most
    /// widths.
    /// </summary>
    public static string ToBinaryPadded(int value, int width)
    {
        string binary = System.Convert.ToString(value, 2);

        if (binary.Length < width)
            binary += new string('0', width - binary.Length);

        return binary;
    }
    public static string ToBinaryPadded(byte value, int width)
    {
        string binary = System.Convert.ToString(value, 2);

        if (binary.Length < width)
            binary += new string('0', width - binary.Length);

        return binary;
    }
    #endregion
    #endregion
}
