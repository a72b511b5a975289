/// <summary>
/// Holds the state shared by block coding routines: frame and macroblock dimensions, partition and
/// block cursors, quantizer, sharpness and filter settings, per-segment tables and eight pooled
/// byte buffers. Other code reads and updates this state through the paired getters and setters.
/// ComputeSegmentLevels turns rate-control and mode settings into per-segment, per-mode values
/// stored in coefficients, and Dispose releases the pooled buffers.
/// </summary>
internal sealed class MacroblockEncoder : System.IDisposable {
	/// <summary>
	/// Created lazily by GetCachedBlock and the same instance is returned on every later call.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BlockInfo cachedBlock;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PackedState writer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ProfileHeader tableSet;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RateControl rateControl;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ModeInfo modeInfo;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int currentIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RangeDecoder[] blockModes;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Segment5[] segments;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isLastBlock;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte headerByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CodecTables frameHeader;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] pendingBytes;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] outputBuffer;

	/// <summary>
	/// Readonly, so fixed once the object is built, like frameWidth and frameHeight, unlike mbWidth
	/// and mbHeight which have setters.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int width;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int height;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int mbWidth;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int mbHeight;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int partitionCount;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int sharpness;

	/// <summary>
	/// Also serves as the index into blocks and macroblockInfo for GetCurrentBlock and
	/// GetCurrentSegment, so it must stay below both arrays' lengths.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int quantIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int filterLevel;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RasterState[] macroblockInfo;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly BlockInfo[] blocks;

	/// <summary>
	/// While null, ComputeSegmentLevels returns without touching coefficients.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Probabilities probabilities;

	/// <summary>
	/// Indexed [segment, mode]; ComputeSegmentLevels writes entries for segments 0 to 3 and modes 0
	/// and 1, so the dimensions must be at least 4 by 2.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Coefficient[,] coefficients;

	/// <summary>
	/// Pooled memory owner; this one and the other seven owner fields are released by Dispose.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> yBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly SliceInfo[] sliceInfos;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> uBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> vBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> scratchBuffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int partitionIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int mbIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int frameWidth;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int frameHeight;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> yTemp;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> uTemp;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> vTemp;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Buffers.IMemoryOwner<byte> aTemp;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Coefficient[] dcCoefficients;

	/// <summary>
	/// The getters return the arrays and buffer owners themselves, so callers that change their
	/// contents change this object's state.
	/// </summary>
	public PackedState GetWriter() {
		return writer;
	}

	public ProfileHeader GetTableSet() {
		return tableSet;
	}

	public RateControl GetRateControl() {
		return rateControl;
	}

	public ModeInfo GetModeInfo() {
		return modeInfo;
	}

	public int GetCurrentIndex() {
		return currentIndex;
	}

	public void SetCurrentIndex(int value) {
		currentIndex = value;
	}

	public RangeDecoder[] GetBlockModes() {
		return blockModes;
	}

	public Segment5[] GetSegments() {
		return segments;
	}

	public bool GetIsLastBlock() {
		return isLastBlock;
	}

	public void SetIsLastBlock(bool value) {
		isLastBlock = value;
	}

	public byte GetHeaderByte() {
		return headerByte;
	}

	public void SetHeaderByte(byte value) {
		headerByte = value;
	}

	public CodecTables GetFrameHeader() {
		return frameHeader;
	}

	public void SetFrameHeader(CodecTables value) {
		frameHeader = value;
	}

	public byte[] GetPendingBytes() {
		return pendingBytes;
	}

	public void SetPendingBytes(byte[] value) {
		pendingBytes = value;
	}

	public byte[] GetOutputBuffer() {
		return outputBuffer;
	}

	public int GetWidth() {
		return width;
	}

	public int GetHeight() {
		return height;
	}

	public int GetMbWidth() {
		return mbWidth;
	}

	public void SetMbWidth(int value) {
		mbWidth = value;
	}

	public int GetMbHeight() {
		return mbHeight;
	}

	public void SetMbHeight(int value) {
		mbHeight = value;
	}

	public int GetPartitionCount() {
		return partitionCount;
	}

	public void SetPartitionCount(int value) {
		partitionCount = value;
	}

	public int GetSharpness() {
		return sharpness;
	}

	public void SetSharpness(int value) {
		sharpness = value;
	}

	public int GetQuantIndex() {
		return quantIndex;
	}

	public void SetQuantIndex(int value) {
		quantIndex = value;
	}

	public int GetFilterLevel() {
		return filterLevel;
	}

	public void SetFilterLevel(int value) {
		filterLevel = value;
	}

	public RasterState[] GetMacroblockInfo() {
		return macroblockInfo;
	}

	public BlockInfo[] GetBlocks() {
		return blocks;
	}

	public Probabilities GetProbabilities() {
		return probabilities;
	}

	public void SetProbabilities(Probabilities value) {
		probabilities = value;
	}

	public Coefficient[,] GetCoefficients() {
		return coefficients;
	}

	public System.Buffers.IMemoryOwner<byte> GetYBuffer() {
		return yBuffer;
	}

	public SliceInfo[] GetSliceInfos() {
		return sliceInfos;
	}

	public System.Buffers.IMemoryOwner<byte> GetUBuffer() {
		return uBuffer;
	}

	public System.Buffers.IMemoryOwner<byte> GetVBuffer() {
		return vBuffer;
	}

	public System.Buffers.IMemoryOwner<byte> GetScratchBuffer() {
		return scratchBuffer;
	}

	public int GetPartitionIndex() {
		return partitionIndex;
	}

	public void SetPartitionIndex(int value) {
		partitionIndex = value;
	}

	public int GetMbIndex() {
		return mbIndex;
	}

	public void SetMbIndex(int value) {
		mbIndex = value;
	}

	public int GetFrameWidth() {
		return frameWidth;
	}

	public int GetFrameHeight() {
		return frameHeight;
	}

	public System.Buffers.IMemoryOwner<byte> GetYTemp() {
		return yTemp;
	}

	public System.Buffers.IMemoryOwner<byte> GetUTemp() {
		return uTemp;
	}

	public System.Buffers.IMemoryOwner<byte> GetVTemp() {
		return vTemp;
	}

	public System.Buffers.IMemoryOwner<byte> GetATemp() {
		return aTemp;
	}

	public Coefficient[] GetDcCoefficients() {
		return dcCoefficients;
	}

	public void SetDcCoefficients(Coefficient[] value) {
		dcCoefficients = value;
	}

	/// <summary>
	/// Indexes blocks by quantIndex, not by currentIndex or mbIndex.
	/// </summary>
	public BlockInfo GetCurrentBlock() {
		return this.GetBlocks()[this.GetQuantIndex()];
	}

	public BlockInfo GetCachedBlock() {
		return this.cachedBlock ?? (this.cachedBlock = new BlockInfo());
	}

	public RasterState GetCurrentSegment() {
		return this.GetMacroblockInfo()[this.GetQuantIndex()];
	}

	/// <summary>
	/// For each of four segments and two modes, derives a level clamped to 0..63 and writes a
	/// limit, 2 * level + limit and a tier through apkx, apkv and aplb; the tier is 0 below 15, 1
	/// from 15 to 39 and 2 from 40. Example: level 30 with cfpv() of 3 gives limit 30 &gt;&gt; 1 =
	/// 15, capped at 9 - 3 = 6, so apkx gets 6, apkv gets 66 and aplb gets 1.
	/// </summary>
	public void ComputeSegmentLevels() {
		if (this.GetProbabilities() == null)
		{
			return;
		}
		RateControl control = this.GetRateControl();
		int mode;
		for (int segment = 0; segment < 4; segment++)
		{
			int baseLevel;
			// When bvtd() is true, the segment's entry in bvtk() is the base, used alone when
			// bvth() is true and otherwise added to cfpt(); when bvtd() is false every segment
			// starts from cfpt().
			if (this.GetModeInfo().bvtd())
			{
				baseLevel = this.GetModeInfo().bvtk()[segment];
				if (!this.GetModeInfo().bvth())
				{
					baseLevel += control.cfpt();
				}
			}
			else
			{
				baseLevel = control.cfpt();
			}
			// Both modes start from the same base; when cfqb() is true they differ only by the
			// cfqe() term.
			for (mode = 0; mode <= 1; mode++)
			{
				Coefficient coefficient = this.GetCoefficients()[segment, mode];
				int level = baseLevel;
				// Element 0 of cfqd() and, for mode 1 only, element 0 of cfqe() are added; the
				// same elements apply to every segment.
				if (control.cfqb())
				{
					level += control.cfqd()[0];
					if (mode > 0)
					{
						level += control.cfqe()[0];
					}
				}
				// Clamping happens before the zero test, so a negative sum ends up as level 0 and
				// takes the else branch.
				level = ((level < 0) ? 0 : ((level > 63) ? 63 : level));
				if (level > 0)
				{
					int limit = level;
					// A cfpv() above 4 quarters the limit and 1 to 4 halves it, and the result may
					// not exceed 9 - cfpv(); with cfpv() at 0 the limit equals the level.
					if (control.cfpv() > 0)
					{
						if (control.cfpv() > 4)
						{
							limit >>= 2;
						}
						else
						{
							limit >>= 1;
						}
						int maxLimit = 9 - control.cfpv();
						if (limit > maxLimit)
						{
							limit = maxLimit;
						}
					}
					// The floor of 1 also covers cfpv() of 9 or more, where the cap is zero or
					// negative.
					if (limit < 1)
					{
						limit = 1;
					}
					// Limit never exceeds level and level is at most 63, so 2 * level + limit is
					// at most 189 and every cast to byte keeps its value.
					coefficient.apkx((byte)limit);
					coefficient.apkv((byte)(2 * level + limit));
					coefficient.aplb((byte)((level >= 40) ? 2 : ((level >= 15) ? 1 : 0)));
				}
				else
				{
					// A zero level only resets apkv; apkx and aplb keep whatever they held before.
					coefficient.apkv(0);
				}
				// Runs on both branches, so the mode flag is set even when the level is zero.
				coefficient.apkz(mode == 1);
			}
		}
	}

	public void Dispose()
	{
		this.GetYBuffer().Dispose();
		this.GetUBuffer().Dispose();
		this.GetVBuffer().Dispose();
		this.GetScratchBuffer().Dispose();
		this.GetYTemp().Dispose();
		this.GetUTemp().Dispose();
		this.GetVTemp().Dispose();
		this.GetATemp().Dispose();
	}
}
