/*
 * Converts blocks from an inner source into 32-bit sign-magnitude integers aligned to a per-block
 * magnitude bit count. For each component and index, table lookups pick one of three modes: fixed
 * (an integer shift), connected, or scaled (both use a float step). FillBlock performs the
 * conversion, ComputeFlatness fills segment flatness values, and GetMaxMagnitudeBits walks the
 * segment tree using FillBlock's formulas to find the largest bit count. The last float buffer
 * from the inner source is kept and handed back for reuse.
 */
using System;

internal sealed class GlyphRasterizer : DelegatingSource
{
	private GridPuzzle glyphTable;

	private AdvanceTable advanceTable;

	private HorizontalMetricsTable metricsTable;

	private RasterBuffer lastBuffer;

	/// <summary>
	/// In an EncodeFloat code, the low 11 bits hold the mantissa and the next 5 bits hold the
	/// exponent.
	/// </summary>
	public static readonly int MantissaMask = 2047;

	public static readonly int ExponentMask = 31;

	/// <summary>
	/// Natural logs are divided by this to get base-2 logs.
	/// </summary>
	private static double Ln2 = System.Math.Log(2.0);

	public GridPuzzle GetGlyphTable()
	{
		return glyphTable;
	}

	public GlyphRasterizer(SourceStage source, FontTableSet tables)
		: base(source)
	{
		glyphTable = tables.GlyphData;
		advanceTable = tables.Kerning;
		metricsTable = tables.HorizontalMetrics;
	}

	public override int ComputeDistance(int component, int index)
	{
		return (int)metricsTable.GetValue(component, index);
	}

	public override bool Overlaps(int component, int index)
	{
		return glyphTable.IsBlackAt(component, index);
	}

	public override bool IsConnected(int component, int index)
	{
		return glyphTable.IsWhiteAt(component, index);
	}

	public override RasterBlock InsertAt(int index, RasterBlock block)
	{
		return FillBlock(index, block);
	}

	public override RasterBlock FillBlock(int index, RasterBlock block)
	{
		float[] source = null;
		int[] target;
		// The guard bit count that enters every MagnitudeBits formula below.
		int num = (int)metricsTable.GetValue(CurrentIndex, index);
		// Kind 3 means the inner source writes integers straight into the block; any other kind
		// gives a float buffer that is converted here.
		bool passThrough = inner.GetKind(CurrentIndex, index) == 3;
		if (block == null)
		{
			block = new IntRasterBlock();
		}
		RasterBuffer buffer = lastBuffer;
		if (passThrough)
		{
			block = inner.InsertAt(index, block);
			if (block == null)
			{
				return null;
			}
			target = (int[])block.GetData();
		}
		else
		{
			// The previous buffer is passed back for reuse; when the inner source returns null,
			// the cached buffer's data is cleared and null is returned.
			buffer = (RasterBuffer)inner.FillBlock(index, buffer);
			if (buffer == null)
			{
				lastBuffer.SetData(null);
				return null;
			}
			lastBuffer = buffer;
			source = (float[])buffer.GetData();
			target = (int[])block.GetData();
			// The integer array is reallocated only when it is too small, so one block can be
			// reused across calls of different sizes.
			if (target == null || target.Length < buffer.Width * buffer.Height)
			{
				target = new int[buffer.Width * buffer.Height];
				block.SetData(target);
			}
			block.RowIndex = buffer.RowIndex;
			block.ColumnIndex = buffer.ColumnIndex;
			block.Segment = buffer.Segment;
			block.X = buffer.X;
			block.Y = buffer.Y;
			block.Width = buffer.Width;
			block.Height = buffer.Height;
			block.Flags = buffer.Flags;
			block.Offset = 0;
			// Stride equals width because the target array is packed, unlike the source buffer,
			// which may have row padding.
			block.Stride = block.Width;
		}
		int width = block.Width;
		int height = block.Height;
		CurveSegment segment = block.Segment;
		if (Overlaps(CurrentIndex, index))
		{
			// Fixed mode: with 2 guard bits, 5 exponent bits and level 3, MagnitudeBits is 9,
			// shift is 22, and -3 becomes int.MinValue | 12582912.
			block.MagnitudeBits = num - 1 + inner.GetExponentBits(index) + segment.Level;
			int shift = 31 - block.MagnitudeBits;
			block.Scale = 1 << shift;
			for (int j = width * height - 1; j >= 0; j--)
			{
				int value = target[j] << shift;
				// Converts two's complement to sign-magnitude: the sign goes in the top bit and
				// the absolute value below it.
				target[j] = value < 0 ? int.MinValue | -value : value;
			}
		}
		else
		{
			float step = (float)advanceTable.GetValue(CurrentIndex, index);
			float normalized;
			if (IsConnected(CurrentIndex, index))
			{
				// Connected mode: 2 guard bits, depth 4 and step 0.25 give 1 + 4 + 2 = 7.
				block.MagnitudeBits = num - 1 + segment.Depth - (int)System.Math.Floor(System.Math.Log(step) / Ln2);
				normalized = step / (1 << segment.Depth);
			}
			else
			{
				// Scaled mode: the step is measured relative to arcLength times 2^Level.
				block.MagnitudeBits = num - 1 - (int)System.Math.Floor(System.Math.Log(step / (segment.arcLength * (1 << segment.Level))) / Ln2);
				normalized = step / (segment.arcLength * (1 << segment.Level));
			}
			int shift = 31 - block.MagnitudeBits;
			// Rounds normalized through the 16-bit encoding, so the scale matches a value that
			// EncodeFloat can represent.
			normalized = DecodeFloat(EncodeFloat(normalized));
			// factor = 2^(shift - fractionBits) / (2^(exponentBits + Level) × normalized);
			// StepSize stores that divisor.
			float factor = 1f / ((1L << inner.GetExponentBits(index) + segment.Level) * normalized);
			factor *= 1 << shift - inner.GetFractionBits(index);
			block.Scale = factor;
			block.StepSize = (1L << inner.GetExponentBits(index) + segment.Level) * normalized;
			if (passThrough)
			{
				for (int k = width * height - 1; k >= 0; k--)
				{
					int value = (int)(target[k] * factor);
					target[k] = value < 0 ? int.MinValue | -value : value;
				}
			}
			else
			{
				// Walks both arrays backwards and skips the source's row padding: with width 3,
				// height 2, stride 5 and offset 0, it copies source 7, 6, 5 into target 5, 4, 3,
				// drops sourceIndex from 4 to 2, then copies 2, 1, 0.
				int n = width * height - 1;
				int sourceIndex = buffer.Offset + (height - 1) * buffer.Stride + width - 1;
				int rowStart = width * (height - 1);
				while (n >= 0)
				{
					while (n >= rowStart)
					{
						int value = (int)(source[sourceIndex] * factor);
						target[n] = value < 0 ? int.MinValue | -value : value;
						sourceIndex--;
						n--;
					}
					sourceIndex -= buffer.Stride - width;
					rowStart -= width;
				}
			}
		}
		return block;
	}

	protected internal override void ComputeFlatness(CurveSegment segment, int index)
	{
		// A positive flatness means the value was already computed, so each segment is filled only
		// once.
		if (segment.flatness > 0f)
		{
			return;
		}
		if (!segment.IsSplit)
		{
			// Leaf flatness grows with squared arcLength in the fixed and connected modes, but
			// only with the squared step in scaled mode.
			if (Overlaps(CurrentIndex, index))
			{
				segment.flatness = (float)System.Math.Pow(2.0, -(inner.GetExponentBits(index) << 1)) * segment.arcLength * segment.arcLength;
				return;
			}
			float num = (float)advanceTable.GetValue(CurrentIndex, index);
			if (IsConnected(CurrentIndex, index))
			{
				// Subtraction binds before the shift, so the power is 2^(2(Level - Depth)); level
				// 1 and depth 3 give 2^-4.
				segment.flatness = num * num * (float)System.Math.Pow(2.0, segment.Level - segment.Depth << 1) * segment.arcLength * segment.arcLength;
			}
			else
			{
				segment.flatness = num * num;
			}
		}
		else
		{
			// A split segment recurses into all four children and then takes flatness 1, which is
			// positive, so the early return skips it on later calls.
			ComputeFlatness((CurveSegment)segment.GetFirstChild(), index);
			ComputeFlatness((CurveSegment)segment.GetSecondChild(), index);
			ComputeFlatness((CurveSegment)segment.GetThirdChild(), index);
			ComputeFlatness((CurveSegment)segment.GetFourthChild(), index);
			segment.flatness = 1f;
		}
	}

	/// <summary>
	/// Packs a value as (1 + m/2048) / 2^e: for 0.3, e = ceil(1.74) = 2 and m = round(0.2 × 2048) =
	/// 410, giving code 4506, which decodes to about 0.30005. Exponents above 31 saturate to 31
	/// with a zero mantissa.
	/// </summary>
	public static int EncodeFloat(float value)
	{
		int num = (int)System.Math.Ceiling(-System.Math.Log(value) / Ln2);
		if (num > ExponentMask)
		{
			return ExponentMask << 11;
		}
		return num << 11 | (int)((-value * (-1 << num) - 1f) * 2048f + 0.5f);
	}

	/// <summary>
	/// The inverse of EncodeFloat: the two negations cancel, leaving (1 + m/2048) / 2^e.
	/// </summary>
	private static float DecodeFloat(int value)
	{
		return (-1f - (value & MantissaMask) / 2048f) / (-1 << (value >> 11 & ExponentMask));
	}

	/// <summary>
	/// Uses the same mode tests as FillBlock and returns the largest MagnitudeBits that any leaf
	/// under the slice would get.
	/// </summary>
	public override int GetMaxMagnitudeBits(int index)
	{
		CurveNode node = GetSlice(CurrentIndex, index);
		if (Overlaps(CurrentIndex, index))
		{
			return GetMaxBitsFixed(node, index);
		}
		if (IsConnected(CurrentIndex, index))
		{
			return GetMaxBitsShifted(node, CurrentIndex, index);
		}
		return GetMaxBitsScaled(node, CurrentIndex, index);
	}

	/// <summary>
	/// Leaves use FillBlock's fixed-mode formula; a split node takes the maximum over its four
	/// children, so the order in which they are visited does not matter.
	/// </summary>
	private int GetMaxBitsFixed(CurveNode node, int index)
	{
		int num = 0;
		int guardBits = (int)metricsTable.GetValue(CurrentIndex, index);
		if (!node.IsSplit)
		{
			return guardBits - 1 + inner.GetExponentBits(index) + node.Level;
		}
		num = GetMaxBitsFixed(node.GetFirstChild(), index);
		int num2 = GetMaxBitsFixed(node.GetThirdChild(), index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsFixed(node.GetSecondChild(), index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsFixed(node.GetFourthChild(), index);
		if (num2 > num)
		{
			num = num2;
		}
		return num;
	}

	/// <summary>
	/// The same recursion, with the connected-mode leaf formula.
	/// </summary>
	private int GetMaxBitsShifted(CurveNode node, int component, int index)
	{
		int num = 0;
		int guardBits = (int)metricsTable.GetValue(component, index);
		if (!node.IsSplit)
		{
			float step = (float)advanceTable.GetValue(component, index);
			return guardBits - 1 + node.Depth - (int)System.Math.Floor(System.Math.Log(step) / Ln2);
		}
		num = GetMaxBitsShifted(node.GetFirstChild(), component, index);
		int num2 = GetMaxBitsShifted(node.GetThirdChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsShifted(node.GetSecondChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsShifted(node.GetFourthChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		return num;
	}

	/// <summary>
	/// The same recursion, with the scaled-mode leaf formula; leaves are cast to CurveSegment to
	/// read arcLength.
	/// </summary>
	private int GetMaxBitsScaled(CurveNode node, int component, int index)
	{
		int num = 0;
		int guardBits = (int)metricsTable.GetValue(component, index);
		if (!node.IsSplit)
		{
			float step = (float)advanceTable.GetValue(component, index);
			return guardBits - 1 - (int)System.Math.Floor(System.Math.Log(step / (((CurveSegment)node).arcLength * (1 << node.Level))) / Ln2);
		}
		num = GetMaxBitsScaled(node.GetFirstChild(), component, index);
		int num2 = GetMaxBitsScaled(node.GetThirdChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsScaled(node.GetSecondChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		num2 = GetMaxBitsScaled(node.GetFourthChild(), component, index);
		if (num2 > num)
		{
			num = num2;
		}
		return num;
	}
}
