internal sealed partial class FloatBufferProcessor : Fill {
	private sealed partial class ThreadCache<TPixel> : ImageFilterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	    static ThreadCache() {
		// Each thread gets its own dictionary of scratch buffers keyed by writer id, and
		// ReleaseResources puts a buffer back into the dictionary of the thread that disposes it.
		cache = new System.Threading.ThreadLocal<System.Collections.Generic.Dictionary<int, ScratchBuffer<TPixel>>>(() => {
		    return new System.Collections.Generic.Dictionary<int, ScratchBuffer<TPixel>>();
		} );
		// Computed once per pixel type. When true, ProcessBuffer reinterprets the pixels as
		// vectors and uses the vector blend path.
		isVectorPixel = typeof(TPixel) == typeof(NormalizedVector4SourceC);
	    }
	    public override void ProcessBuffer(System.Span<float> amounts, int x, int y) {
		System.Span<TPixel> row;
		ExecutionSettings source;
		System.Span<float> scaled;
		System.Span<TPixel> fullRow = Writer.Buffer.GetRow(y);
		row = fullRow.Slice(x);
		// Row and amounts are cut to the shorter of the two, so 10 pixels left after x and 16
		// amounts gives 10 of each. When x is at the end of the row, nothing is blended.
		if (row.Length > amounts.Length) {
		    row = row.Slice(0, amounts.Length);
		} else {
		    amounts = amounts.Slice(0, row.Length);
		}
		if (row.Length == 0) {
		    return;
		}
		if (isVectorPixel) {
		    System.Span<NormalizedVector4SourceC> vectors = System.Runtime.InteropServices.MemoryMarshal.Cast<TPixel, NormalizedVector4SourceC>(row);
		    NormalizedVector4SourceC color = System.Runtime.CompilerServices.Unsafe.As<TPixel, NormalizedVector4SourceC>(ref colors.Memory.Span[0]);
		    Buffer2<TPixel> pixelFilter = Filter;
		    Buffer2<NormalizedVector4SourceC> vectorFilter = System.Runtime.CompilerServices.Unsafe.As<Buffer2<TPixel>, Buffer2<NormalizedVector4SourceC>>(ref pixelFilter);
		    SpanBlender.BlendSpan(vectors, amounts, GetSettings().GetOpacity(), color, vectorFilter);
		    return;
		}
		source = GetSource();
		// At opacity 1 the amounts are used unchanged. Otherwise each amount is scaled into the
		// scratch span, which must hold amounts.Length values; for example, 0.8 at opacity 0.5
		// becomes 0.4.
		if (GetSettings().GetOpacity() == 1f) {
		    Buffer2<TPixel> filter = Filter;
		    filter.Blend(source, row, row, colors.Memory.Span, amounts);
		    return;
		}
		scaled = scratch.GetSpan().Slice(0, amounts.Length);
		for (int i = 0; i < amounts.Length; i++) {
		    scaled[i] = amounts[i] * GetSettings().GetOpacity();
		}
		Buffer2<TPixel> scaledFilter = Filter;
		scaledFilter.Blend(source, row, row, colors.Memory.Span, scaled);
	    }
	    protected override void ReleaseResources(bool disposing) {
		// Calls after the first do nothing.
		if (disposed) {
		    return;
		}
		if (disposing) {
		    ((System.IDisposable)colors).Dispose();
		    // Unless the cache is bypassed, the scratch buffer is stored under the writer id for
		    // reuse on this thread, replacing any earlier entry.
		    if (!bypassCache) {
			System.Collections.Generic.Dictionary<int, ScratchBuffer<TPixel>> buffers = cache.Value;
			if (buffers != null) {
			    buffers[Writer.GetId()] = scratch;
			}
		    } else {
			scratch.Dispose();
		    }
		}
		disposed = true;
	    }
	}
}
