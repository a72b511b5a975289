internal interface IBlockRenderer : IFontTable, IGlyphMap2
{
/// <summary>
/// The result of the previous block is passed back in, so blocks must be drawn in order.
/// </summary>
BlockRenderResult DrawBlock(int index, int x, int y, QuadTreeNode node, int width, int height, BlockRenderResult previous);
}
