/*
 * BlockRenderer turns an 8×8 block of pixels at (x, y) into 64 floats stored in awcv. Render
 * copies the block from the source into a 64-pixel scratch span. It then converts those pixels
 * into 64 asu values and widens them to floats, using AVX/AVX2 when dlj.aklc() is true and a
 * scalar loop otherwise. The two scratch spans are allocated once per renderer and reused on every
 * Render call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal ref partial struct BlockRenderer<T0> where T0 : unmanaged, IPixel<T0> {
  public BlockRenderer(ImageBuffer<T0> buffer) {
    awcv = default;
    awcw = System.MemoryExtensions.AsSpan(new T0[64]);
    awcx = System.MemoryExtensions.AsSpan(new asu[64]);
    awcy = new ColorInfo(buffer.plb(), buffer.pld());
    awcz = azu.wjs(buffer);
  }

  /// <summary>
  /// Blocks are always 8 by 8, which matches the 64-element scratch spans.
  /// </summary>
  private static ColorInfo GetBlockSize() {
    return new ColorInfo(8, 8);
  }

  public void Render(int x, int y, ref izz<T0> source) {
    bff<T0>.xmq(source, awcw, new hui(x, y), GetBlockSize(), awcy);

    fve<T0>.cgen.__n91e596758cadd29357e8493d(awcz, awcw, awcx);

    // Both conversion paths write straight into awcv through this reference, so the result lives
    // in the renderer itself.
    ref var target = ref awcv;
    ref var first = ref MemoryMarshal.GetReference(awcx);
    if (dlj.aklc()) {
      ConvertVectorized(ref first, ref target);
    } else {
      ConvertScalar(ref first, ref target);
    }
  }

  /// <summary>
  /// The asu span is read as bytes, 8 per row at byte offset 8*i. Each byte is zero-extended to
  /// int32 and then converted to float, and row i fills the i-th 256-bit row of target.
  /// </summary>
  private static unsafe void ConvertVectorized(ref asu source, ref IResourceSubItem target) {
    ref var bytes = ref Unsafe.As<asu, Vector128<byte>>(ref source);
    ref var rows = ref target.agzs;
    for (nint i = 0; i < 8; i++) {
      Unsafe.Add(ref rows, i) = Avx.ConvertToVector256Single(
        Avx2.ConvertToVector256Int32(Unsafe.AddByteOffset(ref bytes, 8 * i)));
    }
  }

  /// <summary>
  /// The scalar fallback produces the same 64 floats one element at a time, in index order.
  /// </summary>
  private static void ConvertScalar(ref asu source, ref IResourceSubItem target) {
    for (var i = 0; i < 64; i++) {
      ref var value =
        ref Unsafe.Add(ref source, i);
      target[i] = (float)value.__n2110fa7817cb014f72a8a664();
    }
  }
}
