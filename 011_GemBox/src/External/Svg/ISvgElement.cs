using System.Collections.Generic;

namespace External.Svg
{
    internal interface ISvgElement
    {
        /// <summary>
        /// Gets the parent of this SVG element.
        /// </summary>
        SvgElement Parent { get; }

        /// <summary>
        /// Gets the children of this SVG element.
        /// </summary>
        SvgElementCollection Children { get; }

        /// <summary>
        /// Nodes is typed as ISvgNode and is kept apart from Children, which is an
        /// SvgElementCollection.
        /// </summary>
        IList<ISvgNode> Nodes { get; }

        void Render(ISvgRenderer renderer);
    }
}
