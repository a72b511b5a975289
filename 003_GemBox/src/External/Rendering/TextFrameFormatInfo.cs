namespace External.Rendering
{
    /// <summary>
    /// Contains information about the result of a formatting operation of a TextFrame object.
    /// </summary>
    internal sealed class TextFrameFormatInfo : ShapeFormatInfo
    {
        public TextFrameFormatInfo()
        { }

        public RenderInfo[] RenderInfos
        {
            get { return renderInfos; }

            set { renderInfos = value; }
        }

        internal override bool IsEmpty
        {
            // Treated as empty when there is no content to render, regardless of fits.
            get { return RenderInfos == null || RenderInfos.Length <= 0; }
        }

        /// <summary>
        /// The size of the formatted content, without the internal margins.
        /// </summary>
        public External.Drawing.XUnit Width
        { get { return RenderInfo.GetTotalWidth(RenderInfos); } }

        public External.Drawing.XUnit Height
        { get { return RenderInfo.GetTotalHeight(RenderInfos); } }

        RenderInfo[] renderInfos;
    }
}
