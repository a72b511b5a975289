namespace External.Rendering
{
    /// <summary>
    /// Contains information about the result of a formatting operation of a shape.
    /// </summary>
    internal abstract class ShapeFormatInfo : FormatInfo
    {
        /// <summary>
        /// Every completeness flag follows fits. A shape is either placed whole or, when it does
        /// not fit, treated as empty so it can move on.
        /// </summary>
        protected ShapeFormatInfo()
        { }

        internal override bool IsStarting
        { get { return fits; } }

        internal override bool IsEnding
        { get { return fits; } }

        internal override bool IsComplete
        { get { return fits; } }

        internal override bool StartingIsComplete
        { get { return fits; } }

        internal override bool EndingIsComplete
        { get { return fits; } }

        internal override bool IsEmpty
        { get { return !fits; } }

        internal bool fits;
    }
}
