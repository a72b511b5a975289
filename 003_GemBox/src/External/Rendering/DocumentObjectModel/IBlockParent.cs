using GemBox.Spreadsheet;

namespace External.Rendering.DocumentObjectModel
{
    /// <summary>
    /// Represents element that contains blocks.
    /// </summary>
    internal interface IBlockParent
    {
        /// <summary>
        /// Holds the blocks contained by this element.
        /// </summary>
        DocumentElements Elements { get; }
    }
}
