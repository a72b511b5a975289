/*
 * Holds four integer page margins with get and set accessors and converts arrays of them to and
 * from RangeAddress. FromNative reads ayed, ayeb, ayeh and ayef as left, top, right and bottom.
 * ToNative passes left, right, top and bottom, in that order, to the RangeAddress constructor.
 */
using System;

internal sealed class PageMargins
{
    #region Fields

    private int left;

    private int top;

    private int right;

    private int bottom;
    #endregion

    #region Constructors

    public PageMargins()
    {
    }

    /// <summary>
    /// Parameters come in left, top, right, bottom order, which differs from the left, right, top,
    /// bottom order ToNative uses for RangeAddress.
    /// </summary>
    public PageMargins(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.right = right;
        this.top = top;
        this.bottom = bottom;
    }

    #endregion

    #region Accessors

    public int GetTop()
    {
        return this.top;
    }

    public void SetTop(int value)
    {
        this.top = value;
    }

    public int GetLeft()
    {
        return this.left;
    }

    public void SetLeft(int value)
    {
        this.left = value;
    }

    public int GetBottom()
    {
        return this.bottom;
    }

    public void SetBottom(int value)
    {
        this.bottom = value;
    }

    public int GetRight()
    {
        return this.right;
    }

    public void SetRight(int value)
    {
        this.right = value;
    }
    #endregion

    #region Methods with Internal Types

    private static PageMargins FromNative(RangeAddress address)
    {
        return new PageMargins(
            address.ayed(),
            address.ayeb(),
            address.ayeh(),
            address.ayef());
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// An empty input returns the shared Array.Empty instance rather than a new array; a null input
    /// throws when Length is read.
    /// </summary>
    public static PageMargins[] FromNativeArray(RangeAddress[] addresses)
    {
        int length = addresses.Length;
        if (length < 1)
            return Array.Empty<PageMargins>();

        var margins = new PageMargins[length];
        for (int i = 0; i != length; i++)
            margins[i] = FromNative(addresses[i]);
        return margins;
    }

    public static RangeAddress[] ToNativeArray(PageMargins[] margins)
    {
        int length = margins.Length;
        if (length < 1)
            return Array.Empty<RangeAddress>();

        var addresses = new RangeAddress[length];
        for (int i = 0; i != length; i++)
            addresses[i] = ToNative(margins[i]);
        return addresses;
    }

    /// <summary>
    /// A null margins argument throws NullReferenceException at the first accessor call.
    /// </summary>
    public static RangeAddress ToNative(PageMargins margins)
    {
        return new RangeAddress(
            margins.GetLeft(),
            margins.GetRight(),
            margins.GetTop(),
            margins.GetBottom());
    }

    #endregion
}
