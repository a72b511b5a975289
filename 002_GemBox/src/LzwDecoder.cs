/*
 * A SeekableBlockReader that fills each scanline by reading raw rows through RowWriter. When the
 * prediction type is Horizontal, it then runs ScanlineFilters over that row using the stored
 * settings and end-marker flag.
 */
using System.Buffers;

internal sealed partial class LzwDecoder : SeekableBlockReader {
	public LzwDecoder(MemoryPoolBase data, int width, int height, PredictorSettings decodeArray, DecodeBuffer predictionType, bool endsWithEoiMarker) : base(data, width, height, predictionType) {
		bjhf = decodeArray;
		bjhe = endsWithEoiMarker;
	}

	protected override void FillScanline(PooledReadStream converter, int x, int y, System.Span<byte> raster) {
		var jbigCorePixelDataEncoder = new RowWriter(converter);
		jbigCorePixelDataEncoder.awps(raster);
		if (bbsi() == DecodeBuffer.Horizontal) ScanlineFilters.aefu(raster, bbsf(), bjhf, bjhe);
	}
	protected override void OnStateChanged(bool converterSetPixelsAsWhite) {
		// No action needed
	}
}
