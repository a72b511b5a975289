/*
 * Upsamples subsampled image components. For a component whose horizontal or vertical factor is 2,
 * it asks mrt for the smaller source region and replicates each source sample over the target rows
 * and columns. The constructor gathers min and max factors across all mrs components and rejects
 * any maximum other than 1 or 2. Through this layer, every component reports factors of 1, and
 * widths and heights are multiplied by mrt's factors. Integer payloads (kind 3) and float payloads
 * (kind 4) use the same copy scheme, keeping the fetched source data per component in mri or mrj.
 */
using System;
using System.Text;

#region ChromaSubsamplingFilter

internal sealed class ChromaSubsamplingFilter : ChannelTransform
{
	#region Fields

	/// <summary>
	/// Smallest and largest factors across components, found once by the constructor.
	/// </summary>
	private int minHorizontalFactor;
	private int minVerticalFactor;
	private int maxHorizontalFactor;
	private int maxVerticalFactor;
	internal int HorizontalFactor;
	internal int VerticalFactor;

	#endregion
	#region Constructors

	protected internal ChromaSubsamplingFilter(ChannelLayout layout, BoxSource source) : base(layout, source)
	{
		int minHorizontal = layout.GetHorizontalFactor(0);
		int minVertical = layout.__na7257ceea38c0eebaf8c8214(0);
		int maxHorizontal = minHorizontal;
		int maxVertical = minVertical;
		// Starts from component 0 and folds in the rest, so with mrs of 1 the min and max are
		// component 0's own factors.
		for (int c = 1; c < mrs; c++)
		{
			minHorizontal = Math.Min(minHorizontal, layout.GetHorizontalFactor(c));
			minVertical = Math.Min(minVertical, layout.__na7257ceea38c0eebaf8c8214(c));
			maxHorizontal = Math.Max(maxHorizontal, layout.GetHorizontalFactor(c));
			maxVertical = Math.Max(maxVertical, layout.__na7257ceea38c0eebaf8c8214(c));
		}

		// Only factors of 1 or 2 are accepted; a maximum horizontal factor of 4, for example,
		// throws here.
		if (maxHorizontal != 1 && maxHorizontal != 2 || maxVertical != 1 && maxVertical != 2)
			throw new ImageDecodeException(StringResources.GetString(1104313113));

		minHorizontalFactor = minHorizontal;
		minVerticalFactor = minVertical;
		maxHorizontalFactor = maxHorizontal;
		maxVerticalFactor = maxVertical;
	}

	#endregion
	#region Methods

	public static ChannelLayout Create(ChannelLayout layout, BoxSource source)
	{
		return new ChromaSubsamplingFilter(layout, source);
	}

	public override ImageInfo ApplySubsampling(ImageInfo info, int component)
	{
		// A component with no subsampling is handed straight to mrt.
		if (mrt.GetHorizontalFactor(component) == 1 && mrt.__na7257ceea38c0eebaf8c8214(component) == 1)
			return mrt.ApplySubsampling(info, component);

		int horizontalFactor = mrt.GetHorizontalFactor(component);
		int verticalFactor = mrt.__na7257ceea38c0eebaf8c8214(component);
		if (horizontalFactor != 2 && horizontalFactor != 1 || verticalFactor != 2 && verticalFactor != 1)
			throw new ArgumentException(StringResources.GetString(1104313113));

		// info's Height and Width serve as the first target row and column, and TileSize and
		// Channels as the row and column counts.
		int firstRow = info.Height;
		int lastRow = firstRow + info.TileSize - 1;
		int firstColumn = info.Width;
		int lastColumn = firstColumn + info.Channels - 1;
		// Target ranges map to source by integer division; e.g. columns 3..8 with factor 2 give
		// source columns 1..4, so sourceColumns = 4.
		int sourceFirstRow = firstRow / verticalFactor;
		int sourceLastRow = lastRow / verticalFactor;
		int sourceFirstColumn = firstColumn / horizontalFactor;
		int sourceColumns = lastColumn / horizontalFactor - sourceFirstColumn + 1;
		int sourceRows = sourceLastRow - sourceFirstRow + 1;

		// Kind 3 is handled with int arrays and kind 4 with float arrays; any other kind throws.
		switch (info.__n5c823e16faed35d9e056b4b6())
		{
			case 3:
			{
				var grid = new IntGrid(sourceFirstColumn, sourceFirstRow, sourceColumns, sourceRows);
				// mrt fills a grid covering just the needed source region, and its data is kept
				// for this component in mri.
				grid = (IntGrid)mrt.ApplySubsampling(grid, component);
				mri[component] = grid.GetData();

				int[] target = (int[])info.GetPayload();
				// The existing payload is reused only when its length is exactly Channels ×
				// TileSize; otherwise a fresh array replaces it.
				if (target == null || target.Length != info.Channels * info.TileSize)
				{
					target = new int[info.TileSize * info.Channels];
					info.SetPayload(target);
				}

				for (int row = firstRow; row <= lastRow; row++)
				{
					int sourceRow = row / verticalFactor;
					// Rows repeat by dividing the row index by the vertical factor; with factor 2,
					// rows 4 and 5 both read source row 2.
					int sourceIndex = grid.Samples + (sourceRow - sourceFirstRow) * grid.Offset;
					int targetIndex = info.Samples + (row - firstRow) * info.Offset;
					int end = targetIndex + info.Channels;

					if (horizontalFactor == 1)
					{
						Array.Copy(mri[component], sourceIndex, target, targetIndex, info.Channels);
						continue;
					}

					// An odd first column is the second half of a source pair, so it takes one
					// sample alone and the source index advances.
					if ((firstColumn & 1) == 1)
						target[targetIndex++] = mri[component][sourceIndex++];
					// An even last column opens a new pair, so the paired loop stops one short and
					// the tail below writes it; e.g. columns 3..8 take sources 1, 2, 2, 3, 3, 4.
					if ((lastColumn & 1) == 0)
						end--;

					// Each source sample fills two neighbouring target columns. This assumes a
					// horizontal factor of 2; a factor of 1 is copied directly above.
					while (targetIndex < end)
					{
						target[targetIndex++] = mri[component][sourceIndex];
						target[targetIndex++] = mri[component][sourceIndex++];
					}

					if ((lastColumn & 1) == 0)
						target[targetIndex++] = mri[component][sourceIndex];
				}

				// The signed flag follows the fetched source data.
				info.IsSigned = grid.IsSigned;
				break;
			}
			case 4:
			{
				var rectangle = new FloatRectangle(sourceFirstColumn, sourceFirstRow, sourceColumns, sourceRows);
				rectangle = (FloatRectangle)mrt.ApplySubsampling(rectangle, component);
				mrj[component] = rectangle.__n2aeb8ecaaa986ca0f0ded243();

				float[] target = (float[])info.GetPayload();
				if (target == null || target.Length != info.Channels * info.TileSize)
				{
					target = new float[info.TileSize * info.Channels];
					info.SetPayload(target);
				}

				// Same replication as the int case, over float data kept in mrj.
				for (int row = firstRow; row <= lastRow; row++)
				{
					int sourceRow = row / verticalFactor;
					int sourceIndex = rectangle.Samples + (sourceRow - sourceFirstRow) * rectangle.Offset;
					int targetIndex = info.Samples + (row - firstRow) * info.Offset;
					int end = targetIndex + info.Channels;

					if (horizontalFactor == 1)
					{
						Array.Copy(mrj[component], sourceIndex, target, targetIndex, info.Channels);
						continue;
					}

					if ((firstColumn & 1) == 1)
						target[targetIndex++] = mrj[component][sourceIndex++];
					if ((lastColumn & 1) == 0)
						end--;

					while (targetIndex < end)
					{
						target[targetIndex++] = mrj[component][sourceIndex];
						target[targetIndex++] = mrj[component][sourceIndex++];
					}

					if ((lastColumn & 1) == 0)
						target[targetIndex++] = mrj[component][sourceIndex];
				}

				info.IsSigned = rectangle.IsSigned;
				break;
			}
			default:
				throw new ArgumentException(StringResources.GetString(1104312914));
		}

		return info;
	}

	public override string ToString()
	{
		// Produces bracketed text with the component count followed by each component's horizontal
		// and vertical factor from lyu.
		var result = new StringBuilder(StringResources.GetString(1104313128) + mrs.ToString());
		var components = new StringBuilder(StringResources.GetString(1104307869));
		for (int c = 0; c < mrs; c++)
		{
			components.Append(ChannelTransform.mrd);
			components.Append(StringResources.GetString(1104313165));
			components.Append(c);
			components.Append(StringResources.GetString(1104313201));
			components.Append(lyu.GetHorizontalFactor(c));
			components.Append(StringResources.GetString(1104313184));
			components.Append(lyu.__na7257ceea38c0eebaf8c8214(c));
		}

		result.Append(BoxSource.vjx(StringResources.GetString(1104307869), components));
		return result.Append(']').ToString();
	}

	/// <summary>
	/// In-place use is the same as ApplySubsampling, which writes into info's payload and returns
	/// info.
	/// </summary>
	public override ImageInfo ApplyInPlace(ImageInfo info, int component)
	{
		return ApplySubsampling(info, component);
	}

	/// <summary>
	/// Width is multiplied by the horizontal factor and height by the vertical one.
	/// </summary>
	public override int GetWidth(int component)
	{
		return mrt.GetWidth(component) * mrt.GetHorizontalFactor(component);
	}

	public override int GetHeight(int component)
	{
		return mrt.GetHeight(component) * mrt.__na7257ceea38c0eebaf8c8214(component);
	}

	/// <summary>
	/// Reports 1 for every component, since the samples this layer produces are already replicated
	/// to full size.
	/// </summary>
	public override int GetHorizontalFactor(int component)
	{
		return 1;
	}

	public override int __na7257ceea38c0eebaf8c8214(int component)
	{
		return 1;
	}

	/// <summary>
	/// Tile sizes scale like GetWidth; e.g. a scaled width of 40 from mrt with factor 2 gives 80.
	/// </summary>
	public override int GetScaledWidth(int tile, int component)
	{
		return mrt.GetScaledWidth(tile, component) * mrt.GetHorizontalFactor(component);
	}

	public override int GetScaledHeight(int tile, int component)
	{
		return mrt.GetScaledHeight(tile, component) * mrt.__na7257ceea38c0eebaf8c8214(component);
	}

	#endregion
}

#endregion
