namespace External.Svg
{
    /// <summary>
    /// BeforeSibling stays null when the child was appended rather than inserted at a set position.
    /// </summary>
    internal class ChildAddedEventArgs : SVGArg
    {
        /// <summary>
        /// Gets the child element that was added.
        /// </summary>
        public SvgElement NewChild;

        /// <summary>
        /// Gets the child element sibling the new element was positioned before, if the insertion was performed at a specific position.
        /// </summary>
        public SvgElement BeforeSibling;
    }
}
