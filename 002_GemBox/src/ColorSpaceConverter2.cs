/*
 * Converts between a three-component colour and its xyY form, where x and y are the first two
 * components' shares of their sum and the second component is carried through unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
internal sealed class ColorSpaceConverter2
{
    #region Constructors of the ColorSpaceConverter2 class
    public ColorSpaceConverter2 ()
    { }
    #endregion
    #region Methods of the ColorSpaceConverter2 class
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bic ToXyY(in ContextType xyz)
    {
        Single x=xyz.anqx/(xyz.anqx+xyz.anqy+xyz.anqz),y=xyz.anqy/(xyz.anqx+xyz.anqy+xyz.anqz);
        // All-zero input gives 0/0, which is NaN, and the result falls back to x = y = 0.
        return Single.IsNaN(x)||Single.IsNaN(y)?new bic(0,0,xyz.anqy):new bic(x,y,xyz.anqy);}
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ContextType ToXyz(in bic xyY)
    {
        if (Math.Abs(xyY.ymq)<ColorTolerance.baax)
            return new ContextType(0,0,xyY.ymr);
        // With x = y = 1/3 and luminance 1, this gives 1, 1, 1; a near-zero y is caught above so
        // that it is never a divisor.
        Single x=xyY.ymp*xyY.ymr/xyY.ymq,y=xyY.ymr,z=(1-xyY.ymp-xyY.ymq)*y/xyY.ymq;
        return new ContextType(x,y,z);}
    #endregion
}
