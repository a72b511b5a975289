/*
 * Reconstructs the sample plane of each tile component by inverse wavelet synthesis over a quad
 * tree of subbands supplied by source. It then hands out blocks that either view into that plane
 * (Adjust) or copy out of it (Position). A plane is built on the first Adjust call for its
 * component and kept until ResetState or ResetForLevel clears the cache. Only subbands within the
 * target resolution are synthesized. IsSampleKept caches, per tile and component, whether every
 * filter in the tree is reversible.
 */
using System;
using System.Collections.Generic;

internal sealed class SingleSubstitution : GlyphLookup2
{
	private int codeBlockCount;
	private IFontTableTransform source;
	/// <summary>
	/// Format code of the component last handled by Adjust. Code 3 selects int-array planes and 4
	/// selects float matrices; ReconstructTree reads this value while building.
	/// </summary>
	private int dataType;
	private PixelFormat4[] reconstructed;
	/// <summary>
	/// Root resolution level of each component's tree, refreshed on every reset and used to limit
	/// how deep ReconstructTree synthesizes.
	/// </summary>
	private int[] decompositionLevels;
	private Dictionary<int, bool[]> reversibleFlags = new Dictionary<int, bool[]>();
	public SingleSubstitution(IFontTableTransform source, LookupContext context)
		: base(source, context)
	{
		this.source = source;
		int componentCount = source.GetComponentCount();
		reconstructed = new PixelFormat4[componentCount];
		decompositionLevels = new int[componentCount];
	}

	/// <summary>
	/// A leaf is reversible. A node is reversible only if all four children and both of its filters
	/// are, and the &amp;&amp; chain stops at the first failure.
	/// </summary>
	private bool IsTreeReversible(TreeNodeBase node)
	{
		if (!node.IsNode)
		{
			return true;
		}
		return IsTreeReversible(node.GetFirstChild()) && IsTreeReversible(node.GetSecondChild()) && IsTreeReversible(node.GetThirdChild()) && IsTreeReversible(node.GetFourthChild()) && ((QuadTreeNode)node).firstSource.IsReversible() && ((QuadTreeNode)node).secondSource.IsReversible();
	}

	public override bool IsSampleKept(int tileIndex, int componentIndex)
	{
		// Fills the flags for every component of a tile on the first query for that tile; later
		// queries read the cache.
		if (!reversibleFlags.ContainsKey(tileIndex) || reversibleFlags[tileIndex] == null)
		{
			reversibleFlags[tileIndex] = new bool[GetComponentCount()];
			for (int component = reversibleFlags[tileIndex].Length - 1; component >= 0; component--)
			{
				reversibleFlags[tileIndex][component] = IsTreeReversible(source.GetSubbandTree(tileIndex, component));
			}
		}
		return reversibleFlags[tileIndex][componentIndex];
	}

	public override int GetBandStart(int index)
	{
		return source.GetSubstitute(index);
	}

	public override int Substitute(int index)
	{
		return source.GetAlternate(index);
	}

	/// <summary>
	/// Builds the component's plane if it is not cached, then returns a block whose buffer is that
	/// plane's array. The start index and row stride point at the block's position.
	/// </summary>
	public override PixelFormat4 Adjust(PixelFormat4 block, int component)
	{
		int tileIndex = GetTileIndex();
		// A tree with no first source is treated as integer data.
		if (source.GetSubbandTree(tileIndex, component).GetFirstSource() == null)
		{
			dataType = 3;
		}
		else
		{
			dataType = source.GetSubbandTree(tileIndex, component).GetFirstSource().GetFormatCode();
		}
		if (reconstructed[component] == null)
		{
			switch (dataType)
			{
			case 3:
				reconstructed[component] = new IntArray(0, 0, GetTileComponentWidth(tileIndex, component), GetTileComponentHeight(tileIndex, component));
				break;
			case 4:
				reconstructed[component] = new FloatMatrix(0, 0, GetTileComponentWidth(tileIndex, component), GetTileComponentHeight(tileIndex, component));
				break;
			}
			ReconstructTree(reconstructed[component], source.GetSubbandTree(tileIndex, component), component);
		}
		// The caller's block is replaced when its format differs from the plane's. Any code other
		// than 3 yields a FloatMatrix.
		if (block.GetFormatCode() != dataType)
		{
			if (dataType == 3)
			{
				block = new IntArray(block.width, block.height, block.pitch, block.channels);
			}
			else
			{
				block = new FloatMatrix(block.width, block.height, block.pitch, block.channels);
			}
		}
		block.SetValue(reconstructed[component].GetValue());
		// The start index is the block's row (height) times the plane pitch plus its column
		// (width). For example, with pitch 64, row 2 and column 8, the index is 2*64+8 = 136 and
		// the row stride is 64.
		block.precision = reconstructed[component].pitch * block.height + block.width;
		block.offset = reconstructed[component].pitch;
		block.isPlanar = false;
		return block;
	}

	/// <summary>
	/// The caller's own buffer is kept and is grown to at least pitch*channels elements. Adjust
	/// supplies the geometry and the samples, which are copied into the buffer row by row, and
	/// then the offset is reset to 0 and the stride to pitch.
	/// </summary>
	public override PixelFormat4 Position(PixelFormat4 block, int component)
	{
		object buffer = null;
		switch (block.GetFormatCode())
		{
		case 3:
		{
			int[] intData = (int[])block.GetValue();
			if (intData == null || intData.Length < block.pitch * block.channels)
			{
				intData = new int[block.pitch * block.channels];
			}
			buffer = intData;
			break;
		}
		case 4:
		{
			float[] floatData = (float[])block.GetValue();
			if (floatData == null || floatData.Length < block.pitch * block.channels)
			{
				floatData = new float[block.pitch * block.channels];
			}
			buffer = floatData;
			break;
		}
		}
		block = Adjust(block, component);
		object reconstructedData = block.GetValue();
		// Falls back to a new array of the plane's element type when no buffer was kept or its
		// type differs.
		if (buffer == null || buffer.GetType() != reconstructedData.GetType())
		{
			buffer = Array.CreateInstance(reconstructedData.GetType().GetElementType(), block.pitch * block.channels);
		}
		for (int line = block.channels - 1; line >= 0; line--)
		{
			// Each of the channels rows copies pitch elements from the plane, starting at
			// precision plus line times offset, into consecutive pitch-sized rows of the buffer.
			Array.Copy((Array)reconstructedData, block.precision + line * block.offset, (Array)buffer, line * block.pitch, block.pitch);
		}
		block.SetValue(buffer);
		block.precision = 0;
		block.offset = block.pitch;
		return block;
	}

	/// <summary>
	/// Inverse transforms one node in place: first every row horizontally with the first filter,
	/// then every column vertically with the second. One scratch buffer of max(width, height)
	/// elements serves both passes.
	/// </summary>
	private void SynthesizeSubband(PixelFormat4 target, QuadTreeNode node, int component)
	{
		if (node.Width == 0 || node.Height == 0)
		{
			return;
		}
		object data = target.GetValue();
		int left = node.Left;
		int top = node.Top;
		int width = node.Width;
		int height = node.Height;
		int position;
		object buffer = null;
		switch (node.GetFirstSource().GetFormatCode())
		{
		case 3:
			buffer = new int[Math.Max(width, height)];
			break;
		case 4:
			buffer = new float[Math.Max(width, height)];
			break;
		}
		// Index of the node's top-left sample, relative to the target plane's origin at (width,
		// height).
		position = (top - target.height) * target.pitch + left - target.width;
		int row;
		// The parity of the canvas position decides how the row splits. When even, low-pass
		// synthesis reads the first (w+1)/2 samples and then w/2 more; when odd, high-pass
		// synthesis reads w/2 and then (w+1)/2. For w = 5 that is 3 then 2 when even, and 2 then 3
		// when odd.
		if (node.CanvasLeft % 2 == 0)
		{
			for (row = 0; row < height; row++)
			{
				Array.Copy((Array)data, position, (Array)buffer, 0, width);
				node.firstSource.SynthesizeLowPass(buffer, 0, (width + 1) / 2, 1, buffer, (width + 1) / 2, width / 2, 1, data, position, 1);
				position += target.pitch;
			}
		}
		else
		{
			for (row = 0; row < height; row++)
			{
				Array.Copy((Array)data, position, (Array)buffer, 0, width);
				node.firstSource.SynthesizeHighPass(buffer, 0, width / 2, 1, buffer, width / 2, (width + 1) / 2, 1, data, position, 1);
				position += target.pitch;
			}
		}
		// Resets to the top-left sample for the column pass.
		position = (top - target.height) * target.pitch + left - target.width;
		switch (node.GetSecondSource().GetFormatCode())
		{
		case 3:
		{
			int[] intData = (int[])data;
			int[] intBuffer = (int[])buffer;
			if (node.CanvasTop % 2 == 0)
			{
				for (int column = 0; column < width; column++)
				{
					// A column has stride pitch, so it is first gathered into the contiguous
					// buffer, then written back with the output stride pitch.
					for (int line = height - 1; line >= 0; line--)
					{
						intBuffer[line] = intData[position + line * target.pitch];
					}
					node.secondSource.SynthesizeLowPass(intBuffer, 0, (height + 1) / 2, 1, intBuffer, (height + 1) / 2, height / 2, 1, intData, position, target.pitch);
					position++;
				}
			}
			else
			{
				for (int column = 0; column < width; column++)
				{
					for (int line = height - 1; line >= 0; line--)
					{
						intBuffer[line] = intData[position + line * target.pitch];
					}
					node.secondSource.SynthesizeHighPass(intBuffer, 0, height / 2, 1, intBuffer, height / 2, (height + 1) / 2, 1, intData, position, target.pitch);
					position++;
				}
			}
			break;
		}
		case 4:
		{
			float[] floatData = (float[])data;
			float[] floatBuffer = (float[])buffer;
			if (node.CanvasTop % 2 == 0)
			{
				for (int column = 0; column < width; column++)
				{
					for (int line = height - 1; line >= 0; line--)
					{
						floatBuffer[line] = floatData[position + line * target.pitch];
					}
					node.secondSource.SynthesizeLowPass(floatBuffer, 0, (height + 1) / 2, 1, floatBuffer, (height + 1) / 2, height / 2, 1, floatData, position, target.pitch);
					position++;
				}
			}
			else
			{
				for (int column = 0; column < width; column++)
				{
					for (int line = height - 1; line >= 0; line--)
					{
						floatBuffer[line] = floatData[position + line * target.pitch];
					}
					node.secondSource.SynthesizeHighPass(floatBuffer, 0, height / 2, 1, floatBuffer, height / 2, (height + 1) / 2, 1, floatData, position, target.pitch);
					position++;
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// A leaf copies its code blocks into the target plane. A node always rebuilds its first child.
	/// The other three children, and the synthesis that merges all four, are included only when the
	/// node's level is at most TargetResolutionLevel - MaxResolutionLevel + the root level. With
	/// values 3, 5 and 5 that limit is 3.
	/// </summary>
	private void ReconstructTree(PixelFormat4 target, QuadTreeNode node, int component)
	{
		if (!node.IsNode)
		{
			if (node.Width == 0 || node.Height == 0)
			{
				return;
			}
			PixelFormat4 block;
			switch (dataType)
			{
			case 3:
				block = new IntArray();
				break;
			default:
				block = new FloatMatrix();
				break;
			}
			CoordinatePair blockCount = node.BlockCount;
			object data = target.GetValue();
			for (int y = 0; y < blockCount.Y; y++)
			{
				for (int x = 0; x < blockCount.X; x++)
				{
					// The same block object is passed back in, so source can reuse it between code
					// blocks.
					block = source.GetCodeBlock(component, y, x, node, block);
					object blockData = block.GetValue();
					for (int line = block.channels - 1; line >= 0; line--)
					{
						// Rows are placed at the block's row (height) plus line and its column
						// (width) in the plane, each pitch samples long.
						Array.Copy((Array)blockData, block.precision + line * block.offset, (Array)data, (block.height + line) * target.pitch + block.width, block.pitch);
					}
				}
			}
			return;
		}
		if (node.IsNode)
		{
			ReconstructTree(target, (QuadTreeNode)node.GetFirstChild(), component);
			if (node.ResolutionLevel <= TargetResolutionLevel - MaxResolutionLevel + decompositionLevels[component])
			{
				ReconstructTree(target, (QuadTreeNode)node.GetSecondChild(), component);
				ReconstructTree(target, (QuadTreeNode)node.GetThirdChild(), component);
				ReconstructTree(target, (QuadTreeNode)node.GetFourthChild(), component);
				SynthesizeSubband(target, node, component);
			}
		}
	}

	public override int GetDataType(int component)
	{
		// Every component reports the same data type.
		return FrameIndices.TwoIndex;
	}

	/// <summary>
	/// Refreshes the per-component root levels for the current tile and drops cached planes, so the
	/// next Adjust rebuilds them at the new level.
	/// </summary>
	public override void ResetForLevel(int tileIndex, int level)
	{
		base.ResetForLevel(tileIndex, level);
		int componentCount = source.GetComponentCount();
		int currentTile = source.GetTileIndex();
		for (int i = 0; i < componentCount; i++)
		{
			decompositionLevels[i] = source.GetSubbandTree(currentTile, i).ResolutionLevel;
		}
		if (reconstructed != null)
		{
			for (int index = reconstructed.Length - 1; index >= 0; index--)
			{
				reconstructed[index] = null;
			}
		}
		codeBlockCount = 0;
		for (int j = 0; j < componentCount; j++)
		{
			QuadTreeNode tree = source.GetSubbandTree(currentTile, j);
			for (int k = 0; k <= TargetResolutionLevel - MaxResolutionLevel + tree.ResolutionLevel; k++)
			{
				if (k == 0)
				{
					QuadTreeNode lowBand = (QuadTreeNode)tree.GetSubband(0, 0);
					if (lowBand != null)
					{
						codeBlockCount += lowBand.BlockCount.X * lowBand.BlockCount.Y;
					}
					continue;
				}
				QuadTreeNode band = (QuadTreeNode)tree.GetSubband(k, 1);
				if (band != null)
				{
					codeBlockCount += band.BlockCount.X * band.BlockCount.Y;
				}
				band = (QuadTreeNode)tree.GetSubband(k, 2);
				if (band != null)
				{
					codeBlockCount += band.BlockCount.X * band.BlockCount.Y;
				}
				band = (QuadTreeNode)tree.GetSubband(k, 3);
				if (band != null)
				{
					codeBlockCount += band.BlockCount.X * band.BlockCount.Y;
				}
			}
		}
	}

	/// <summary>
	/// Same refresh as ResetForLevel: new root levels and an emptied plane cache.
	/// </summary>
	public override void ResetState()
	{
		base.ResetState();
		int componentCount = source.GetComponentCount();
		int currentTile = source.GetTileIndex();
		for (int i = 0; i < componentCount; i++)
		{
			decompositionLevels[i] = source.GetSubbandTree(currentTile, i).ResolutionLevel;
		}
		if (reconstructed != null)
		{
			for (int index = reconstructed.Length - 1; index >= 0; index--)
			{
				reconstructed[index] = null;
			}
		}
	}
}
