namespace GemBox.Presentation
{
    using System.ComponentModel;

    using Xml;

    /// <summary>
    /// Specifies placeholder type.
    /// </summary>
    public enum PlaceholderType
    {
        /// <summary>
        /// Content Placeholder.
        /// </summary>
        [Description("Content Placeholder"), XEnum("obj")]
        Content,

        /// <summary>
        /// Picture Placeholder.
        /// </summary>
        [Description("Picture Placeholder"), XEnum("pic")]
        Picture,

        /// <summary>
        /// ClipArt Placeholder.
        /// </summary>
        [Description("ClipArt Placeholder"), XEnum("clipArt")]
        ClipArt,

        /// <summary>
        /// Media Placeholder.
        /// </summary>
        [Description("Media Placeholder"), XEnum("media")]
        Media,

        /// <summary>
        /// Table Placeholder.
        /// </summary>
        [Description("Table Placeholder"), XEnum("tbl")]
        Table,

        /// <summary>
        /// Chart Placeholder.
        /// </summary>
        [Description("Chart Placeholder"), XEnum("chart")]
        Chart,

        /// <summary>
        /// SmartArt Placeholder.
        /// </summary>
        [Description("SmartArt Placeholder"), XEnum("dgm")]
        SmartArt,

        /// <summary>
        /// Centered title.
        /// </summary>
        [Description("Centered Title"), XEnum("ctrTitle")]
        CenteredTitle,

        /// <summary>
        /// Subtitle.
        /// </summary>
        [Description("Subtitle"), XEnum("subTitle")]
        Subtitle,

        /// <summary>
        /// Title.
        /// </summary>
        [Description("Title"), XEnum("title")]
        Title,

        /// <summary>
        /// Text Placeholder.
        /// </summary>
        [Description("Text Placeholder"), XEnum("body")]
        Text,

        /// <summary>
        /// Date Placeholder.
        /// </summary>
        [Description("Date Placeholder"), XEnum("dt")]
        Date,

        /// <summary>
        /// Footer Placeholder.
        /// </summary>
        [Description("Footer Placeholder"), XEnum("ftr")]
        Footer,

        /// <summary>
        /// Slide Number Placeholder.
        /// </summary>
        [Description("Slide Number Placeholder"), XEnum("sldNum")]
        SlideNumber,

        /// <summary>
        /// Header Placeholder.
        /// </summary>
        [Description("Header Placeholder"), XEnum("hdr")]
        Header,

        /// <summary>
        /// Slide Image Placeholder.
        /// </summary>
        [Description("Slide Image Placeholder"), XEnum("sldImg")]
        SlideImage
    }
}
