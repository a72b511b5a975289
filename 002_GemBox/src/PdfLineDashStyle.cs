/*
 * Wraps a PDF dictionary that holds an optional phase, border style and dash array, each described
 * by a static entry descriptor. Each setter passes null when its value equals that entry's
 * default: phase 1, no style, or the stored default pattern of phase 0 with a single dash of 3.
 * IsSolid reports true only when all three entries read back as those defaults. The static
 * constructor registers a factory, so a dictionary of this type can be wrapped through
 * DictionaryFactory.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

sealed partial class PdfLineDashStyle : GemBox.Pdf.PdfObject {
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  static readonly PdfEntryDescriptor phaseEntry;
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  static readonly PdfEntryDescriptor borderStyleEntry;
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  static readonly PdfEntryDescriptor dashPatternEntry;
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  static readonly PdfLineDashPattern defaultDashPattern;
  static PdfLineDashStyle () {
    phaseEntry = new PdfEntryDescriptor (ResourceStrings.ResolveString (1898417297), PdfObjectType2.Number, 394, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    borderStyleEntry = new PdfEntryDescriptor (ResourceStrings.ResolveString (1898417265), PdfObjectType2.Name, 395, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    dashPatternEntry = new PdfEntryDescriptor (ResourceStrings.ResolveString (1898417177), PdfObjectType2.Array, 395, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    defaultDashPattern = new PdfLineDashPattern (0d, new double[] {3d});
    // Registration runs once, when the type is first used, after the descriptors and default
    // pattern are set.
    PdfBasicCollection.RegisterFactory (PdfObjectFactory.ForDictionary<PdfLineDashStyle> (new System.Func<PdfDictionary, PdfLineDashStyle> (DictionaryFactory.Instance.Create)));
  }
  /// <summary>
  /// Links the dictionary back to this wrapper through its State, so both refer to each other.
  /// </summary>
  PdfLineDashStyle (PdfDictionary source) {
    dictionary = source;
    dictionary.State = this;
  }
  internal static PdfLineDashStyle CreateSolid () {
    PdfLineDashStyle annotationBorder = new PdfLineDashStyle (PdfDictionary.Create ());
    annotationBorder.SetDashPattern (PdfLineDashPatterns.Solid);
    return annotationBorder;
  }
  internal override PdfBasicCollection Source {
    get {
      return dictionary;
    }
  }
  internal override PdfDictionary GetDictionary () {
    return dictionary;
  }
  public void SetPhase (double phase) {
    // The phase is compared exactly with 1. A value such as 1.0000001 is stored as a number.
    dictionary.SetEntry (phaseEntry, phase != 1d ? PdfNumber.Create (phase) : null);
  }
  public void SetBorderStyle (System.Nullable<GemBox.Pdf.Annotations.PdfBorderStyle> style) {
    dictionary.SetEntry (borderStyleEntry, style.HasValue ? EnumHelper.ToPdfName<GemBox.Pdf.Annotations.PdfBorderStyle> (style.GetValueOrDefault ()) : null);
  }
  public void SetDashPattern (PdfLineDashPattern pattern) {
    PdfDictionary target = dictionary;
    PdfEntryDescriptor entry = dashPatternEntry;
    PdfArray array;
    if (pattern == defaultDashPattern) {
      array = null;
    } else {
      // When ToPdfArray yields null, an empty array is stored instead, so a pattern that is not
      // the default is never passed as null.
      array = pattern.ToPdfArray () ?? PdfArray.Create ();
    }
    target.SetEntry (entry, array);
  }
  public bool IsSolid () {
    // All three conditions must hold. A set style makes the result false even when the phase and
    // the pattern are defaults.
    if (GetPhase () == 1d) {
      if (!GetBorderStyle ().HasValue) {
        return GetDashPattern () == defaultDashPattern;
      }
    }
    return false;
  }
  [System.Serializable]
  sealed class DictionaryFactory {
    public static readonly DictionaryFactory Instance = new DictionaryFactory ();
    public DictionaryFactory () {
    }
    internal PdfLineDashStyle Create (PdfDictionary source) {
      return new PdfLineDashStyle (source);
    }
  }
}
