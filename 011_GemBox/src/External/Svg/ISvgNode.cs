namespace External.Svg
{

    internal interface ISvgNode
    {
        /// <summary>
        /// Gets the content of the node.
        /// </summary>
        /// <value>The content.</value>
        string Content { get; }

        /// <summary>
        /// DeepCopy returns ISvgNode, so callers must cast to get back the concrete type.
        /// </summary>
        ISvgNode DeepCopy();
    }
}
