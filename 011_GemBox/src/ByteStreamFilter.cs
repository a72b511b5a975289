/// <summary>
/// Wraps a caller-supplied function as a SignatureBuilder: ComputeSignature just invokes that
/// function on the stream, and the overridden member returns the length given to the constructor
/// unchanged.
/// </summary>
internal sealed class ByteStreamFilter : SignatureBuilder {
   readonly System.Func<System.IO.Stream, byte[]> signatureFunc;
   readonly int signatureLength;

   public ByteStreamFilter(System.Func<System.IO.Stream, byte[]> func, SignatureSubFilter value, int num) {
      signatureFunc = func ?? throw new System.ArgumentNullException(StringTable.bvwc(-1061105052));
      SetSignatureFormat(value);
      signatureLength = num;
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override int __n69642edceb97ebf0041cfe3f() => signatureLength;

   public override byte[] ComputeSignature(System.IO.Stream stream) {
      return signatureFunc(stream);
   }
}
