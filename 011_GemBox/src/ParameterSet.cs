internal abstract partial class ParameterSet : ViewNodeBase {
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   static readonly VersionedName TypeKey = new VersionedName(StringTable.bvwc(-1060906395), PdfObjectType.Number, 182, PdfVersion.PDF_1_0, ReferenceFlags.Required);
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   static readonly VersionedName MatrixKey = new VersionedName(StringTable.bvwc(-1060954250), PdfObjectType.Array, 183, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

   private protected ParameterSet(PdfDictionary sourceDictionary) {
      // Links both ways: the wrapper keeps the dictionary in bwey and the dictionary's cfcv points
      // back to this wrapper.
      bwey = sourceDictionary;
      bwey.cfcv = this;
   }

   private protected abstract bool IsSupportedInResource();

   sealed internal override ObjectSource Source => bwey;

   [System.Runtime.CompilerServices.SpecialName]
   sealed internal override PdfDictionary GetContext() => bwey;

   [System.Runtime.CompilerServices.SpecialName]
   sealed internal override PdfObjectType2 GetPattern() {
      return PdfObjectHelper.aolx(this, false, PdfObjectType2.Pattern);
   }

   [System.Runtime.CompilerServices.SpecialName]
   sealed internal override void SetPattern(PdfObjectType2 value) {
      PdfObjectHelper.aolz(this, value, false, PdfObjectType2.Pattern);
   }

   private protected void SetTypeNumber(PatternType2 type) {
      // Writes the enum value plus one, so a PatternType2 whose numeric value is 1 is stored as 2.
      bwey.bikz(TypeKey, PdfInteger.bqgf((int)type + 1));
   }

   public bool IsEnabled() => IsSupportedInResource();

   [System.Runtime.CompilerServices.SpecialName]
   public AffineTransform2 GetArrayValue() {
      return AffineTransform2.bvlx((PdfArray)bwey.biky(MatrixKey));
   }

   public void SetArrayValue(AffineTransform2 value) {
      // An empty transform writes null for the matrix key instead of its matrix values.
      bwey.bikz(MatrixKey, value == AffineTransform2.GetEmpty() ? null : value.ToMatrixValues());
   }

   private protected sealed override ViewNodeBase __nfe67aae9768f8c958addf1f3(PdfDocument state) => ResolveReference(state);

   internal ParameterSet ResolveReference(PdfDocument state) {
      // When MoveTo succeeds the mapped object is rewrapped, taking a stream's own dictionary;
      // otherwise this instance is returned unchanged.
      if (ViewNodeBase.MoveTo(bwey.bike(), state, true, out var map)) {
         PdfDictionary dictionary =
         map.GetObjectKind() == ValueKind.Stream ? ((PdfStream)map).GetDictionary() : (PdfDictionary)map;
         return bwfd(dictionary);
      }
      return this;
   }

   internal ParameterSet ApplyFilter(AttachMode context) {
      // Unlike ResolveReference, this always rewraps: the object goes through context.kun, and the
      // result's dictionary, or its stream's dictionary, is passed to bwfd.
      var map = bwey.bike();
      map = context.kun(map);
      PdfDictionary dictionary =
      map.GetObjectKind() == ValueKind.Stream ? ((PdfStream)map).GetDictionary() : (PdfDictionary)map;
      return bwfd(dictionary);
   }
}
