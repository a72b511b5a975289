/// <summary>
/// Splits a set of rectangles, given as parallel left, top, right and bottom arrays of count
/// entries, through a wavelet quad tree. Each node maps every rectangle edge into low-pass and
/// high-pass coordinates using its horizontal and vertical filter supports and its canvas parity.
/// It then recurses with the resulting combinations into its four children, so every subband learns
/// which of its samples each rectangle needs. A leaf node simply keeps the arrays it was given. The
/// arrays are stored by reference, and at a node each mapped array is shared by two children.
/// </summary>
internal sealed class SpanSet : QuadTreeNode2
{
	public int[] lefts;
	public int[] tops;
	public int[] rights;
	public int[] bottoms;
	public SpanSet(TreeNodeBase node, int[] lefts, int[] tops, int[] rights, int[] bottoms, int count)
		: base(node.Left, node.Top, node.Width, node.Height)
	{
		this.lefts = lefts;
		this.tops = tops;
		this.rights = rights;
		this.bottoms = bottoms;
		if (!node.IsNode)
		{
			return;
		}
		IsLeaf = true;
		// An even canvas offset means even coordinates fall on low-pass samples. An odd offset
		// shifts the rounding, which is why each edge has two formulas.
		int horizontalParity = node.CanvasLeft % 2;
		int verticalParity = node.CanvasTop % 2;
		Element3 horizontalFilter = node.GetFirstSource();
		Element3 verticalFilter = node.GetSecondSource();
		int horizontalLowNegative = horizontalFilter.GetLowNegativeSupport();
		int horizontalHighNegative = horizontalFilter.GetHighNegativeSupport();
		int horizontalLowPositive = horizontalFilter.GetLowPositiveSupport();
		int horizontalHighPositive = horizontalFilter.GetHighPositiveSupport();
		int verticalLowNegative = verticalFilter.GetLowNegativeSupport();
		int verticalHighNegative = verticalFilter.GetHighNegativeSupport();
		int verticalLowPositive = verticalFilter.GetLowPositiveSupport();
		int verticalHighPositive = verticalFilter.GetHighPositiveSupport();
		int[] lowLefts = new int[count];
		int[] lowTops = new int[count];
		int[] lowRights = new int[count];
		int[] lowBottoms = new int[count];
		int[] highLefts = new int[count];
		int[] highTops = new int[count];
		int[] highRights = new int[count];
		int[] highBottoms = new int[count];
		for (int i = count - 1; i >= 0; i--)
		{
			int value = lefts[i];
			if (horizontalParity == 0)
			{
				// Start edges extend left by the negative support, then halve. For example, value
				// 5, even parity and low negative support 2 give (5+1-2)/2 = 2. C# integer
				// division truncates toward zero.
				lowLefts[i] = (value + 1 - horizontalLowNegative) / 2;
				highLefts[i] = (value - horizontalHighNegative) / 2;
			}
			else
			{
				lowLefts[i] = (value - horizontalLowNegative) / 2;
				highLefts[i] = (value + 1 - horizontalHighNegative) / 2;
			}
			value = tops[i];
			if (verticalParity == 0)
			{
				lowTops[i] = (value + 1 - verticalLowNegative) / 2;
				highTops[i] = (value - verticalHighNegative) / 2;
			}
			else
			{
				lowTops[i] = (value - verticalLowNegative) / 2;
				highTops[i] = (value + 1 - verticalHighNegative) / 2;
			}
			// End edges extend right by the positive support, then halve. With value 9, even
			// parity and low positive support 2, the result is (9+2)/2 = 5.
			value = rights[i];
			if (horizontalParity == 0)
			{
				lowRights[i] = (value + horizontalLowPositive) / 2;
				highRights[i] = (value - 1 + horizontalHighPositive) / 2;
			}
			else
			{
				lowRights[i] = (value - 1 + horizontalLowPositive) / 2;
				highRights[i] = (value + horizontalHighPositive) / 2;
			}
			value = bottoms[i];
			if (verticalParity == 0)
			{
				lowBottoms[i] = (value + verticalLowPositive) / 2;
				highBottoms[i] = (value - 1 + verticalHighPositive) / 2;
			}
			else
			{
				lowBottoms[i] = (value - 1 + verticalLowPositive) / 2;
				highBottoms[i] = (value + verticalHighPositive) / 2;
			}
		}
		// Fourth child gets high/high, third gets horizontal low with vertical high, second gets
		// horizontal high with vertical low, and first gets low/low.
		BottomRight = new SpanSet(node.GetFourthChild(), highLefts, highTops, highRights, highBottoms, count);
		TopRight = new SpanSet(node.GetThirdChild(), lowLefts, highTops, lowRights, highBottoms, count);
		BottomLeft = new SpanSet(node.GetSecondChild(), highLefts, lowTops, highRights, lowBottoms, count);
		TopLeft = new SpanSet(node.GetFirstChild(), lowLefts, lowTops, lowRights, lowBottoms, count);
	}
}
