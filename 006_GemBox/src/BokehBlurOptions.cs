/*
 * Holds three blur settings and creates the per-pixel-type processor that applies them. The
 * settings are checked only when supplied through the parameterized constructor. The nested row
 * kernel builds one output row as a weighted sum of several intermediate rows. Each weight is
 * paired with a row index taken from an offsets table. The weighted pair is blended down to a
 * single vector and added into the target row.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class BokehBlurOptions : ImageFilter
{
	readonly int blurBoxWidth;
	readonly int blurArea;
	readonly float blurIterations;

	public BokehBlurOptions()
	{
		// Defaults used when no values are given. They do not pass through the guard checks in the
		// other constructor.
		this.blurBoxWidth = 32;
		this.blurArea = 2;
		this.blurIterations = 3F;
	}

	public BokehBlurOptions(int blurBoxWidth, int blurArea, float blurIterations)
	{
		Guard.ccmo(blurBoxWidth, 0, ResourceStrings.GetString(-1865257170));
		// blurArea is checked against 1 and 6, and blurIterations must be at least 1.
		Guard.InRange(blurArea, 1, 6, ResourceStrings.GetString(-1865159275));
		Guard.MustBeGreaterThanOrEqualTo(blurIterations, 1F, ResourceStrings.GetString(-1865159292));

		this.blurBoxWidth = blurBoxWidth;
		this.blurArea = blurArea;
		this.blurIterations = blurIterations;
	}

	public int GetRadius() => this.blurBoxWidth;

	public int GetComponents() => this.blurArea;

	public float GetGamma() => this.blurIterations;

	public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> source, Context context) where TPixel : unmanaged, IPixel<TPixel>
		=> new itr<TPixel>(settings, this, source, context);

	/// <summary>
	/// Per-row job that adds one weighted, blended source row per weight into the target row.
	/// </summary>
	internal readonly struct RowKernel : IJob
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly Context bounds;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly ImageBuffer<Vector4> targetValues;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly ImageBuffer<Vector4Pair> sourceValues;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly GridBuffers sourcePixelIndexOffsets;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly ekl[] curColorWeights;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly float horizontalOffset;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly float scaleX;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public RowKernel(Context bounds, ImageBuffer<Vector4> targetValues, ImageBuffer<Vector4Pair> sourceValues, GridBuffers sourcePixelIndexOffsets, ekl[] curColorWeights, float horizontalOffset, float scaleX)
		{
			this.bounds = bounds;
			this.targetValues = targetValues;
			this.sourceValues = sourceValues;
			this.sourcePixelIndexOffsets = sourcePixelIndexOffsets;
			this.curColorWeights = curColorWeights;
			this.horizontalOffset = horizontalOffset;
			this.scaleX = scaleX;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void ProcessRow(int y)
		{
			// minX is where writing starts in the target row, and width is how many entries each
			// weight contributes.
			int minX = this.bounds.bwbf(), width = this.bounds.bwbj();
			int columnsXLength = this.curColorWeights.Length;

			// Each output row owns columnsXLength consecutive entries in the offsets table. For
			// example, with 3 weights and y three rows past bounds.bwbh(), the walk starts at
			// entry 9.
			ref int currColumnsX = ref Unsafe.Add(ref MemoryMarshal.GetReference(this.sourcePixelIndexOffsets.ubo()), (y - this.bounds.bwbh()) * columnsXLength);
			ref Vector4 targetValuesRef = ref this.targetValues.bsjz(minX, y);

			// Marks one past the last weight and bounds the by-reference walk. The array needs at
			// least one element, because element 0 is taken by reference and an empty array would
			// throw.
			ref ekl curColorWeightsMax = ref Unsafe.Add(ref this.curColorWeights[0], columnsXLength);
			for (ref ekl curColorWeights = ref this.curColorWeights[0]; Unsafe.IsAddressLessThan(ref curColorWeights, ref curColorWeightsMax); curColorWeights = ref Unsafe.Add(ref curColorWeights, 1), currColumnsX = ref Unsafe.Add(ref currColumnsX, 1))
			{
				// The offset value selects which source row feeds this weight. The source row is
				// read from column 0, while the target starts at minX.
				ref Vector4Pair sourceValuesRef = ref this.sourceValues.bsjz(0, currColumnsX);
				ref Vector4Pair sourceValuesMax = ref Unsafe.Add(ref sourceValuesRef, width);
				// Every weight restarts at the target row's start, so the row ends up holding its
				// prior contents plus the sum over all weights.
				ref Vector4 targetValues = ref targetValuesRef;
				ekl weights = curColorWeights;
				for (; Unsafe.IsAddressLessThan(ref sourceValuesRef, ref sourceValuesMax); sourceValuesRef = ref Unsafe.Add(ref sourceValuesRef, 1), targetValues = ref Unsafe.Add(ref targetValues, 1))
				{
					Vector4Pair product = weights * sourceValuesRef;
					// Blend turns the weighted pair into one Vector4 using horizontalOffset and
					// scaleX.
					targetValues += product.Blend(this.horizontalOffset, this.scaleX);
				}
			}
		}
	}
}
