/*
 * Turns quantized integer coefficients of one code block into dequantized values for the current
 * tile and component. Data type 3 rescales the integer payload in place. Type 4 decodes into a
 * reused integer grid and writes floats into the caller's block. Reversible components are only
 * shifted down. Other components are multiplied by a step taken either from the single base step,
 * scaled by resolution level ("derived"), or from the per-subband table entry. Inputs are
 * sign-magnitude: the sign is the top bit and the magnitude is value & int.MaxValue.
 */
using System;

internal sealed class DefaultVectorCodec : VectorCodecBase
{
	private GridPuzzle quantizationTypes;

	private AdvanceTable quantizationSteps;

	private HorizontalMetricsTable guardBits;

	private IntGrid intBlock;

	private int dataType;

	public DefaultVectorCodec(ChannelInfo channels, int[] rangeBits, DecodeContext context) : base(channels, rangeBits, context)
	{
		// Exactly one range-bit count per component is required, because it is indexed by
		// component below.
		if (rangeBits.Length != channels.GetComponentCount())
		{
			throw new ArgumentException(StringResources.GetString(1104387835));
		}
		quantizationSteps = context.QuantizationSteps;
		quantizationTypes = context.QuantizationTypes;
		guardBits = context.GuardBits;
	}

	public override int GetMissingMsbs(int component)
	{
		return 0;
	}

	public override ImageInfo Decode(int component, int row, int column, QuadNode band, ImageInfo block)
	{
		return DecodeTile(component, row, column, band, block);
	}

	public override ImageInfo DecodeTile(int component, int row, int column, QuadNode band, ImageInfo block)
	{
		bool reversible = quantizationTypes.IsBlackAt(CurrentTile, component);
		bool derived = quantizationTypes.IsWhiteAt(CurrentTile, component);
		var steps = (CodebookData)quantizationSteps.GetValue(CurrentTile, component);
		_ = (int)guardBits.GetValue(CurrentTile, component);
		dataType = block.GetDataType();
		// Reversible data is only accepted as integers; asking for float output throws here.
		if (reversible && dataType != 3)
		{
			throw new ArgumentException(StringResources.GetString(1104387613));
		}
		int[] intData = null;
		float[] floatData = null;
		int[] sourceData = null;
		switch (dataType)
		{
		case 3:
			block = Source.Decode(component, row, column, band, block);
			intData = (int[])block.GetPayload();
			break;
		case 4:
			// The grid is kept in a field and handed back, so the source can reuse its buffer on
			// the next call.
			intBlock = (IntGrid)Source.DecodeTile(component, row, column, band, intBlock);
			sourceData = intBlock.GetData();
			if (block == null)
			{
				block = new FloatRectangle();
			}
			// Below, Channels serves as row width, TileSize as row count, Samples as start index
			// and Offset as row stride. The float block is packed, so its stride equals its width.
			block.Width = intBlock.Width;
			block.Height = intBlock.Height;
			block.Channels = intBlock.Channels;
			block.TileSize = intBlock.TileSize;
			block.Samples = 0;
			block.Offset = block.Channels;
			block.IsSigned = intBlock.IsSigned;
			floatData = (float[])block.GetPayload();
			// A new array is allocated only when none exists or it is too small, e.g. 64 by 64
			// needs 4096 floats.
			if (floatData == null || floatData.Length < block.Channels * block.TileSize)
			{
				floatData = new float[block.Channels * block.TileSize];
				block.SetPayload(floatData);
			}
			break;
		}
		// With depth 10 the shift is 21, so a magnitude stored in the upper bits is brought down
		// to its integer value.
		int shift = 31 - band.depth;
		if (reversible)
		{
			for (int i = intData.Length - 1; i >= 0; i--)
			{
				int value = intData[i];
				// Negative example: with shift 21, 0x80000000 | (5 << 21) becomes -5.
				intData[i] = value >= 0 ? value >> shift : -((value & int.MaxValue) >> shift);
			}
			return block;
		}
		float step;
		if (derived)
		{
			int resolutionLevel = Source.GetSubbandTree(GetTileIndex(), component).ResolutionLevel;
			// Example: range bits 8, gain 1, resolution level 5 and band level 2 scale the base
			// step by 2^12.
			step = steps.StepSizes[0][0] * (1L << (RangeBits[component] + band.GainExponent + resolutionLevel - band.Level));
		}
		else
		{
			step = steps.StepSizes[band.ResolutionLevel][band.SubbandIndex] * (1L << (RangeBits[component] + band.GainExponent));
		}
		// Dividing by 2^shift folds the alignment shift into the step, so each raw value needs
		// only one multiply.
		step /= 1 << shift;
		if (dataType == 3)
		{
			for (int i = intData.Length - 1; i >= 0; i--)
			{
				int value = intData[i];
				intData[i] = (int)((value >= 0 ? value : -(value & int.MaxValue)) * step);
			}
		}
		else if (dataType == 4)
		{
			int width = block.Channels;
			int height = block.TileSize;
			int target = width * height - 1;
			// Walks backwards from the last sample of the last row. After each row the source
			// skips the stride padding, e.g. width 4 and stride 6 step back 2 extra.
			int source = intBlock.Samples + (height - 1) * intBlock.Offset + width - 1;
			int rowStart = width * (height - 1);
			while (target >= 0)
			{
				while (target >= rowStart)
				{
					int value = sourceData[source];
					floatData[target] = (value >= 0 ? value : -(value & int.MaxValue)) * step;
					source--;
					target--;
				}
				source -= intBlock.Offset - width;
				rowStart -= width;
			}
		}
		return block;
	}
}
