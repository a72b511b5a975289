namespace GemBox.Presentation
{
    using Xml;

    /// <summary>
    /// Specifies horizontal alignment.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Left alignment.
        /// </summary>
        [XEnum("l")]
        Left,
        /// <summary>
        /// Center alignment.
        /// </summary>
        [XEnum("ctr")]
        Center,
        /// <summary>
        /// Right alignment.
        /// </summary>
        [XEnum("r")]
        Right,
        /// <summary>
        /// Justified.
        /// </summary>
        [XEnum("just")]
        Justify,
        /// <summary>
        /// Distributed.
        /// </summary>
        [XEnum("dist")]
        Distributed,
        /// <summary>
        /// Low kashida length Arabic justification.
        /// </summary>
        [XEnum("justLow")]
        JustifyLow,
        /// <summary>
        /// Thai distributed.
        /// </summary>
        [XEnum("thaiDist")]
        DistributedThai
    }
}
