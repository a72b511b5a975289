/*
 * Declares the vocabulary for recognizing structure in fixed content: the linkage rule used when
 * clustering, the kinds of visual element found, and a block contract. A block exposes its
 * alignment and bounding rectangle and accepts an indent rectangle through SetSpaceIndent.
 */
using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal enum ClusteringLinkageMethod
    {
        SingleLinkage,
        CompleteLinkage,
        AverageLinkage
    }
    internal interface IBlockVisual
    {
        Align Alignment { get; }
        Rectangle Bounds { get; }
        void SetSpaceIndent(Rectangle rectangle);
    }
    internal enum VisualType
    {
        Text,
        Rectangle,
        Image,
        Line,
        Paragraph,
        Page,
        Section,
        Cluster,
        Segment,
        Block,
        Table,
        TableColumn,
        TableRow,
        TableCell,
        BorderLine,
        SingleBorder,
        MultipleBorders
    }
}
