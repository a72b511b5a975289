namespace External.Svg
{
    /// <summary>
    /// Carries the element's new text content to change listeners.
    /// </summary>
    internal class ContentEventArgs : SVGArg
    {
        /// <summary>
        /// Gets the new content of the element contents.
        /// </summary>
        public string Content;
    }
}
