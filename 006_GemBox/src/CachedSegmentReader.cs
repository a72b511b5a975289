/// <summary>
/// Decodes an image frame's bytes through an optional transform, looked up by the frame's
/// DecodeOptions in a subclass-supplied map. Load first runs the base load, then the frame hands
/// its bytes to the private ReadSegment. That method records the matching entry as CurrentEntry. If
/// the entry has InputHints, the bytes are resized into a pooled buffer and transformed before the
/// abstract ReadSegment sees them; otherwise the bytes pass through with a size computed from the
/// format. ReadBytes then applies OutputHints to a fresh buffer, so it needs CurrentEntry to be set
/// first.
/// </summary>
internal abstract class CachedSegmentReader<T0> : BufferedReaderBase
{
	DecodeOptions renderingIntent;

	protected abstract ValueDictionary<DecodeOptions, T0> GetKeyMap();

	public DecodeOptions GetCurrentKey() => this.renderingIntent;

	public void SetCurrentKey(DecodeOptions value) => this.renderingIntent = value;
	public CacheEntry<T0> CurrentEntry { get; set; }

	public DecodeOptions GetDefaultKey() => this.defaultKey;

	public void SetKey(DecodeOptions value)
	{
		this.defaultKey = value;

		if (this.GetKeyMap().TryGetValue(value, out var info))
			CurrentEntry = info;
	}

	protected abstract bool ReadSegment(ImageFrame2 entry, System.ArraySegment<byte> sourceBuffer, int sourceSize);

	protected abstract ISequenceWriter<byte> CreatePixelBuffer(System.Buffers.ArrayPool<byte> bufferPool, int size);

	bool ReadSegment(ImageFrame2 entry, System.ArraySegment<byte> sourceBuffer)
	{
		var globalData = this.GetKeyMap();

		// When the map has no entry for the frame's options, nothing is read and Load reports
		// false.
		if (!globalData.TryGetValue(entry.GetDecodeOptions(), out var data))
			return false;

		CurrentEntry = data;

		var info = data.InputHints;

		if (info is null)
		{
			var key = entry.GetDecodeOptions();
			this.SetCurrentKey(key);
			defaultKey = key;
			var sourceSize = SizeHelper.GetStride(entry.GetDecodeOptions(), entry.GetWidth()) * entry.GetHeight();

			return ReadSegment(entry, sourceBuffer, sourceSize);
		}
		else
		{
			// A target option of 0 means no change: the output hints' target takes precedence over
			// the input hints' target, and otherwise defaultKey keeps its value.
			if (data.OutputHints != null && data.OutputHints.GetTargetOptions() != 0)
				defaultKey = data.OutputHints.GetTargetOptions();
			else if (data.InputHints.GetTargetOptions() != 0)
				defaultKey = data.InputHints.GetTargetOptions();

			SetCurrentKey(data.InputHints.GetTargetOptions() != 0 ? data.InputHints.GetTargetOptions() : this.GetDefaultKey());
			// The source layout uses the input hints' stride; for example, a stride of 12 at
			// height 10 gives 120 bytes.
			var sourceSize = info.GetStride(entry.GetWidth()) * entry.GetHeight();

			if (entry.GetRange() != null)
				info = info.ForRange(entry.GetRange());

			using (var outputBuffer = PixelBufferFactory2<byte>.Create(sourceBuffer, GetBufferPool(), false).Resize(sourceSize))
			{
				info.Transform(outputBuffer.Segment.Array, outputBuffer.Segment.Offset, entry.GetWidth(), entry.GetHeight());

				return ReadSegment(entry, outputBuffer.Segment, sourceSize);
			}
		}
	}

	protected override ISequenceWriter<byte> ReadBytes(System.Buffers.ArrayPool<byte> bufferPool)
	{
		var info = this.CurrentEntry.OutputHints;
		var sourceSize = (info?.GetStride(GetWidth()) ?? SizeHelper.GetStride(this.GetDefaultKey(), GetWidth())) * GetHeight();

		var buffer = CreatePixelBuffer(bufferPool, sourceSize);

		if (info != null)
		{
			info.Transform(buffer.Segment.Array, buffer.Segment.Offset, GetWidth(), this.GetHeight());

			if (info.GetTargetOptions() != 0)
				defaultKey = info.GetTargetOptions();

			// The length is reset to the new key's stride times height, because the target
			// format's row size can differ from the source's.
			buffer.SetLength(SizeHelper.GetStride(this.GetDefaultKey(), this.GetWidth()) * GetHeight(), true);
		}

		return buffer;
	}

	public override bool Load(ImageFrame2 entry, System.Buffers.ArrayPool<byte> sourceBufferPool = null)
	{
		base.Load(entry, sourceBufferPool);

		var result = false;

		entry.ReadData(sourceBuffer =>
		{
			result = ReadSegment(entry, sourceBuffer);
		}, DecodeOptions.Default);

		return result;
	}
}
