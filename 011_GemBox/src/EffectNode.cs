/// <summary>
/// Wraps a PDF dictionary holding a required stream-typed function entry and an optional
/// dictionary-typed source entry; the static constructor builds both keys and registers a factory
/// with ObjectSource for creating instances.
/// </summary>
internal sealed class EffectNode : ParameterSet {
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   static readonly VersionedName FunctionKey;
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   static readonly VersionedName SourceKey;
   static EffectNode() {
      FunctionKey = new VersionedName(StringTable.bvwc(-1061094464), PdfObjectType.Stream, 189, PdfVersion.PDF_1_0, ReferenceFlags.Required);
      SourceKey = new VersionedName(StringTable.bvwc(-1061094442), PdfObjectType.Dictionary, 189, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
      ObjectSource.tnn(PdfObjectFactory.ForDictionary<EffectNode>(dictionary => new EffectNode(dictionary)));
   }
   EffectNode(PdfDictionary dictionary) : base(dictionary) {
   }
   internal override void ApplyShading() {
      // Writes PatternType2.Shading through the base class, which stores it as the enum value plus
      // one.
      SetTypeNumber(PatternType2.Shading);
   }
   [System.Runtime.CompilerServices.SpecialName]
   private protected override bool IsSupportedInResource() => true;
   public PdfAnnotation GetFunctionObject() {
      return PdfAnnotation.FromElement(bwey.biky(FunctionKey));
   }
   public void SetFunctionObject(PdfAnnotation value) {
      var key = FunctionKey;
      var context = bwey;
      if (value is null)
         throw new System.ArgumentNullException(StringTable.bvwc(-1061094599));
      // A null function throws before any write; otherwise the value is matched against Owner and
      // the resulting dictionary chain is stored.
      context.bikz(key, value.FindMatch(Owner).GetDictionary().bike().atsk());
   }
   internal void SetSourceDictionary(Annotation2 value) {
      // Null stores null for the source key; otherwise the editable native object is stored.
      bwey.bikz(SourceKey, value is object ? value.GetNativeObject().GetEditableVersion(false) : null);
   }
}
