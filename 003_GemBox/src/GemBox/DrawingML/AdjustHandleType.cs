namespace GemBox.DrawingML
{
    internal enum AdjustHandleType
    {
        /// <summary>
        /// XY is the first member, so it is 0 and the default; Polar is 1.
        /// </summary>
        XY,
        Polar
    }
}
