/*
 * Turns one 8x8 block of a canvas into 64 float values. ComputeBlock has TileProcessor fill the
 * 64-entry sample span at the block's anchor, passing the image extent. It then runs the transform
 * built from the source through ScanlineConverter into the 64 VertexInfo entries, and widens those
 * entries into the coefficients plane. The sample and VertexInfo buffers are allocated once in the
 * constructor and reused, so each call overwrites the previous block's results.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal ref partial struct BlockTransformer<T> where T : unmanaged, IPixel<T>
{
    public BlockTransformer(ImageSource2<T> source)
    {
        coefficients = default;
        samples = new T[64].AsSpan();
        quantized = new Span<VertexInfo>(new VertexInfo[64]);
        extent = new BoxSize(source.GetWidth(), source.GetHeight());
        transform = RenderScheduler.avsm(source);
    }

    private static BoxSize GetBlockSize()
    {
        return new BoxSize(8, 8);
    }

    public void ComputeBlock(int x, int y, ref Canvas<T> canvas)
    {
        TileProcessor<T>.atmj(canvas, samples, new Anchor2(x, y), GetBlockSize(), extent);
        ScanlineConverter<T>.cfzd.__nd45f55a60623bf241acd7c80(transform, samples, quantized);

        ref var target = ref coefficients;
        ref var source = ref MemoryMarshal.GetReference(quantized);

        // Both paths write all 64 entries of coefficients; which one runs depends only on
        // SimdHelpers.soy().
        if (SimdHelpers.soy())
        {
            ConvertVectorized(ref source, ref target);
        }
        else
        {
            ConvertScalar(ref source, ref target);
        }
    }

    private static void ConvertScalar(ref VertexInfo source, ref FloatPlane target)
    {
        for (var i = 0; i < 64; i++)
        {
            ref var pixel = ref Unsafe.Add(ref source, i);
            target[i] = (float) pixel.__n389191ac90614dcc78dedb37();
        }
    }

    private static unsafe void ConvertVectorized(ref VertexInfo source, ref FloatPlane target)
    {
        // Reads the VertexInfo run as raw bytes. Each pass takes the 8 bytes at offset 8*i,
        // zero-extends them to eight ints and converts those to eight floats, so 8 passes fill 64
        // floats through the zuk view of the plane.
        ref Vector128<byte> sourceVector = ref Unsafe.As<VertexInfo, Vector128<byte>>(ref source);
        ref Vector256<float> targetVector = ref target.zuk;

        for (var i = (nint) 0; i < 8; ++i)
        {
            Unsafe.Add(ref targetVector, i) = Avx.ConvertToVector256Single(Avx2.ConvertToVector256Int32(
                Unsafe.AddByteOffset(ref sourceVector, 8 * i)));
        }
    }
}
