/*
 * Expands image components subsampled by 1 or 2 in each direction to full resolution. The
 * constructor scans every component's divisors and rejects a maximum outside 1 and 2. The block
 * method maps the requested area to the smaller area bgng holds, fetches it, and repeats rows when
 * divisorY is 2 and doubles columns when divisorX is 2. Every divisor is then reported as 1, and
 * spans are bgng's spans multiplied by its divisors.
 */
using System;
using System.Text;

internal sealed class SubsampleFilter : OperationBase
{
	private int minDivisorX;
	private int minDivisorY;
	private int maxDivisorX;
	private int maxDivisorY;
	internal int Width;
	internal int Height;

	protected internal SubsampleFilter(IOperations source, ContentReader reader) : base(source, reader)
	{
		// Minimum and maximum start from component 0; the loop covers the rest up to bgnf.
		int minX = source.GetDivisorX(0);
		int minY = source.GetDivisorY(0);
		int maxX = minX;
		int maxY = minY;
		for (int component = 1; component < bgnf; component++)
		{
			minX = Math.Min(minX, source.GetDivisorX(component));
			minY = Math.Min(minY, source.GetDivisorY(component));
			maxX = Math.Max(maxX, source.GetDivisorX(component));
			maxY = Math.Max(maxY, source.GetDivisorY(component));
		}

		// Throws when either maximum is neither 1 nor 2, for example a divisor of 4.
		if (maxX != 1 && maxX != 2 || maxY != 1 && maxY != 2)
		{
			throw new DecodeException(ResourceStrings.GetString(-1865168737));
		}

		minDivisorX = minX;
		minDivisorY = minY;
		maxDivisorX = maxX;
		maxDivisorY = maxY;
	}

	public static IOperations Create(IOperations source, ContentReader reader)
	{
		return new SubsampleFilter(source, reader);
	}

	public override ImageHeaderBase __n38f5fce3cedd175d357e6118(ImageHeaderBase block, int component)
	{
		// Components with both divisors 1 pass straight through to bgng.
		if (bgng.GetDivisorX(component) == 1 && bgng.GetDivisorY(component) == 1)
		{
			return bgng.__n38f5fce3cedd175d357e6118(block, component);
		}

		int divisorX = bgng.GetDivisorX(component);
		int divisorY = bgng.GetDivisorY(component);
		if (divisorX != 2 && divisorX != 1 || divisorY != 2 && divisorY != 1)
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865168737));
		}

		// Rows run from Width for Stride rows and columns from Depth for Height columns. With
		// Width 3, Stride 4 and divisorY 2, rows 3..6 map to source rows 1..3; with Depth 5,
		// Height 4 and divisorX 2, columns 5..8 map to start 2 and width 3.
		int rowStart = block.Width;
		int rowEnd = rowStart + block.Stride - 1;
		int columnStart = block.Depth;
		int columnEnd = columnStart + block.Height - 1;
		int subRowStart = rowStart / divisorY;
		int subRowEnd = rowEnd / divisorY;
		int subColumnStart = columnStart / divisorX;
		int subWidth = columnEnd / divisorX - subColumnStart + 1;
		int subHeight = subRowEnd - subRowStart + 1;

		switch (block.GetColorType())
		{
			case 3:
			{
				IntegerMatrix source = new IntegerMatrix(subColumnStart, subRowStart, subWidth, subHeight);
				source = (IntegerMatrix)bgng.__n38f5fce3cedd175d357e6118(source, component);
				// The fetched samples are kept in bgmv for this component.
				bgmv[component] = source.__nfb358daceacf4a6702f74dcc();
				int[] data = (int[])block.GetRawData();
				// The buffer is reallocated when null or not Height*Stride long.
				if (data == null || data.Length != block.Height * block.Stride)
				{
					data = new int[block.Stride * block.Height];
					block.SetRawData(data);
				}

				for (int row = rowStart; row <= rowEnd; row++)
				{
					// Each target row reads source row row/divisorY, so with divisorY 2 each pair
					// of rows shares one source row.
					int sourceIndex = source.Offset + (row / divisorY - subRowStart) * source.Padding;
					int targetIndex = block.Offset + (row - rowStart) * block.Padding;
					int targetEnd = targetIndex + block.Height;
					if (divisorX == 1)
					{
						// With no horizontal subsampling, each row is copied as is.
						Array.Copy(bgmv[component], sourceIndex, data, targetIndex, block.Height);
						continue;
					}

					// An odd start column is the second half of a pair, so it gets one sample
					// alone and the source moves on; for columns 5..8 that writes column 5 from
					// source 0.
					if ((columnStart & 1) == 1)
					{
						data[targetIndex++] = bgmv[component][sourceIndex++];
					}

					// An even end column is the first half of a pair, so the paired loop stops one
					// short and the tail writes it; columns 6 and 7 then share source 1 and column
					// 8 takes source 2.
					if ((columnEnd & 1) == 0)
					{
						targetEnd--;
					}

					while (targetIndex < targetEnd)
					{
						data[targetIndex++] = bgmv[component][sourceIndex];
						data[targetIndex++] = bgmv[component][sourceIndex++];
					}

					if ((columnEnd & 1) == 0)
					{
						data[targetIndex] = bgmv[component][sourceIndex];
					}
				}

				// IsPlanar is taken from the fetched source block.
				block.IsPlanar = source.IsPlanar;
				break;
			}
			case 4:
			{
				// The float case follows the same steps as the integer case, using bgmw.
				hwq source = new hwq(subColumnStart, subRowStart, subWidth, subHeight);
				source = (hwq)bgng.__n38f5fce3cedd175d357e6118(source, component);
				bgmw[component] = source.__n2fd464b62b857bec79e1e498();
				float[] data = (float[])block.GetRawData();
				if (data == null || data.Length != block.Height * block.Stride)
				{
					data = new float[block.Stride * block.Height];
					block.SetRawData(data);
				}

				for (int row = rowStart; row <= rowEnd; row++)
				{
					int sourceIndex = source.Offset + (row / divisorY - subRowStart) * source.Padding;
					int targetIndex = block.Offset + (row - rowStart) * block.Padding;
					int targetEnd = targetIndex + block.Height;
					if (divisorX == 1)
					{
						Array.Copy(bgmw[component], sourceIndex, data, targetIndex, block.Height);
						continue;
					}

					if ((columnStart & 1) == 1)
					{
						data[targetIndex++] = bgmw[component][sourceIndex++];
					}

					if ((columnEnd & 1) == 0)
					{
						targetEnd--;
					}

					while (targetIndex < targetEnd)
					{
						data[targetIndex++] = bgmw[component][sourceIndex];
						data[targetIndex++] = bgmw[component][sourceIndex++];
					}

					if ((columnEnd & 1) == 0)
					{
						data[targetIndex] = bgmw[component][sourceIndex];
					}
				}

				block.IsPlanar = source.IsPlanar;
				break;
			}
			default:
				// Color types other than 3 and 4 are rejected.
				throw new ArgumentException(ResourceStrings.GetString(-1865168428));
		}

		return block;
	}

	public override string ToString()
	{
		// Lists the component count, then each component's divisors as reported by bzth.
		StringBuilder description = new StringBuilder(ResourceStrings.GetString(-1865168658) + bgnf.ToString());
		StringBuilder details = new StringBuilder(ResourceStrings.GetString(-1865163501));
		for (int component = 0; component < bgnf; component++)
		{
			details.Append(OperationBase.bgmq);
			details.Append(ResourceStrings.GetString(-1865168701));
			details.Append(component);
			details.Append(ResourceStrings.GetString(-1865167049));
			details.Append(bzth.GetDivisorX(component));
			details.Append(ResourceStrings.GetString(-1865167066));
			details.Append(bzth.GetDivisorY(component));
		}

		description.Append(ContentReader.amsz(ResourceStrings.GetString(-1865163501), details));
		return description.Append(']').ToString();
	}

	public override ImageHeaderBase SynthesizeAt(ImageHeaderBase block, int component)
	{
		return __n38f5fce3cedd175d357e6118(block, component);
	}

	public override int GetSpanX(int component)
	{
		// A span of 8 with divisor 2 reports 16.
		return bgng.GetSpanX(component) * bgng.GetDivisorX(component);
	}

	public override int GetSpanY(int component)
	{
		return bgng.GetSpanY(component) * bgng.GetDivisorY(component);
	}

	public override int GetDivisorX(int component)
	{
		// Output is at full resolution, so no divisor remains.
		return 1;
	}

	public override int GetDivisorY(int component)
	{
		return 1;
	}

	public override int GetRegionSpanX(int tile, int component)
	{
		return bgng.GetRegionSpanX(tile, component) * bgng.GetDivisorX(component);
	}

	public override int GetRegionSpanY(int tile, int component)
	{
		return bgng.GetRegionSpanY(tile, component) * bgng.GetDivisorY(component);
	}
}
