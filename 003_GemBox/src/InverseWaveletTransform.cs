/// <summary>
/// Turns the integer samples of one block, fetched from the upstream decoder bkfv, into scaled
/// output values. Per-component flags and a table come from the shared DecoderContext, and the
/// raster's Rank picks an int path (3) or a float path (4). Samples are sign-magnitude: bit 31 is
/// the sign and the low 31 bits the magnitude; the reversible path only shifts magnitudes,
/// otherwise each is multiplied by a computed step.
/// </summary>
internal sealed class InverseWaveletTransform : TileComponentDecoder {
	private SampleLayer sampleLayer;
	private PatternGridLoader quantizationLoader;
	private IntegerMap guardBitsMap;
	private IntGrid intBuffer;
	private int dataType;

	public InverseWaveletTransform(ILayoutEngine source, int[] recipe, DecoderContext cache) : base(source, recipe, cache) {
		// The recipe needs exactly one entry per item counted by the source.
		if (recipe.Length != source.__ndc0c1dd5317e1e84f2d92801()) {
			throw new System.ArgumentException(StringTable.GetLabel(-535657040));
		}
		quantizationLoader = cache.zhk;
		sampleLayer = cache.zhj;
		guardBitsMap = cache.zhl;
	}

	public override int GetPrecinctOffset(int component) {
		return 0;
	}

	public override LayoutResult Transform(int x, int y, int width, ColorSpace rect, LayoutResult raster) {
		return TransformCore(x, y, width, rect, raster);
	}

	public override LayoutResult TransformCore(int x, int y, int width, ColorSpace rect, LayoutResult raster) {
		bool reversible = sampleLayer.__n52043842ea1322965763d630(rwa, x);
		bool derived = sampleLayer.__n0eec9b50bbef0a955a894ecd(rwa, x);
		QuantizationTable table = (QuantizationTable)quantizationLoader.__nbb0ea13209bef0a251011bbb(rwa, x);
		_ = (int)guardBitsMap.__nbb0ea13209bef0a251011bbb(rwa, x);

		dataType = raster.Rank();
		// Only Rank 3 int rasters can take the shift-only path.
		if (reversible && dataType != 3) {
			throw new System.ArgumentException(StringTable.GetLabel(-535656998));
		}

		int[] intData = null;
		float[] floatData = null;
		int[] sourceData = null;

		switch (dataType) {
			case 3:
				raster = bkfv.Transform(x, y, width, rect, raster);
				intData = (int[])raster.Data();
				break;
			case 4:
				// intBuffer is kept across calls and refilled; the output copies its geometry but
				// gets offset 0 and a stride equal to its width, so the floats are packed.
				intBuffer = (IntGrid)bkfv.TransformCore(x, y, width, rect, intBuffer);
				sourceData = intBuffer.GetValues();
				if (raster == null) {
					raster = new FloatBuffer();
				}
				raster.ahez = intBuffer.ahez;
				raster.ahfa = intBuffer.ahfa;
				raster.ahfb = intBuffer.ahfb;
				raster.ahfc = intBuffer.ahfc;
				raster.ahfd = 0;
				raster.ahfe = raster.ahfb;
				raster.ahff = intBuffer.ahff;
				floatData = (float[])raster.Data();
				if (floatData == null || floatData.Length < raster.ahfb * raster.ahfc) {
					floatData = new float[raster.ahfb * raster.ahfc];
					raster.Data(floatData);
				}
				break;
		}

		// With bwtj 12, shift is 19, so the top 12 magnitude bits remain.
		int shift = 31 - rect.bwtj;

		if (reversible) {
			for (int index = intData.Length - 1; index >= 0; index--) {
				int sample = intData[index];
				// A negative sample drops its sign bit, shifts, then negates: 0x80100000 with
				// shift 19 gives -2.
				intData[index] = sample >= 0 ? sample >> shift : -((sample & int.MaxValue) >> shift);
			}
			return raster;
		}

		float step;
		if (derived) {
			int magnitudeBits = bkfv.__ne8bf548441e73b4e3ccc7291(__n09a4ce8a2b534b44b0885e78(), x).uqo;
			// Shift binds looser than +, so this is the table value times 2 to the power of the
			// summed exponents.
			step = table.bymg[0][0] * (1L << bkfw[x] + rect.uqq + magnitudeBits - rect.uqn);
		} else {
			step = table.bymg[rect.uqo][rect.uqr] * (1L << bkfw[x] + rect.uqq);
		}
		// Divides by 2^shift because the magnitudes on this path keep all 31 bits unshifted.
		step /= 1 << shift;

		if (dataType == 3) {
			for (int index = intData.Length - 1; index >= 0; index--) {
				int sample = intData[index];
				intData[index] = (int)((sample >= 0 ? sample : -(sample & int.MaxValue)) * step);
			}
		} else if (dataType == 4) {
			int blockWidth = raster.ahfb;
			int blockHeight = raster.ahfc;
			// Starts at the block's last sample: offset plus (height-1) strides plus width-1.
			int sourceIndex = intBuffer.ahfd + (blockHeight - 1) * intBuffer.ahfe + blockWidth - 1;
			for (int targetIndex = blockWidth * blockHeight - 1, rowStart = blockWidth * (blockHeight - 1); targetIndex >= 0; rowStart -= blockWidth) {
				for (; targetIndex >= rowStart; targetIndex--, sourceIndex--) {
					int sample = sourceData[sourceIndex];
					floatData[targetIndex] = (sample >= 0 ? sample : -(sample & int.MaxValue)) * step;
				}
				// Skips the stride padding to land on the end of the row above; stride 64 and
				// width 50 skip 14.
				sourceIndex -= intBuffer.ahfe - blockWidth;
			}
		}

		return raster;
	}
}
