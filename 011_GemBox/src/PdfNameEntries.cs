/*
 * Wraps a PDF dictionary in a typed object tagged with the OCMD type flag. The dictionary has
 * three optional keys: a dictionary-or-array entry and a name entry, both from PDF 1.0, and an
 * array entry from PDF 1.6. The static constructor registers a factory so existing dictionaries
 * become instances of this type. Create builds a fresh dictionary and then stamps the flag. Each
 * private accessor reads or writes one key through amnz, using the matching static descriptor.
 */
using System;

#nullable disable
internal sealed class PdfNameEntries : dim
{
  private static readonly VersionedName EntryValue;
  private static readonly VersionedName NameValue;
  private static readonly VersionedName ArrayValue;

  static PdfNameEntries()
  {
    PdfNameEntries.EntryValue = new VersionedName(StringTable.bvwc(-1061106168), PdfObjectType.Dictionary | PdfObjectType.Array, 231, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default (ReferenceFlags?));
    PdfNameEntries.NameValue = new VersionedName(StringTable.bvwc(-1060729930), PdfObjectType.Name, 231, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default (ReferenceFlags?));
    PdfNameEntries.ArrayValue = new VersionedName(StringTable.bvwc(-1061106173), PdfObjectType.Array, 231, PdfVersion.PDF_1_6, ReferenceFlags.Optional, default (ReferenceFlags?));
    // The registered lambda only wraps the given dictionary and does not call Initialize, so flags
    // already in a loaded dictionary are kept as they are.
    ObjectSource.tnn(PdfObjectFactory.ForDictionary<PdfNameEntries>(dictionary => new PdfNameEntries(dictionary)));
  }

  private PdfNameEntries(PdfDictionary a)
    : base(a)
  {
  }

  internal static PdfNameEntries Create()
  {
    PdfNameEntries entries = new PdfNameEntries(PdfDictionary.bika());
    // The constructor alone sets no flag, so only objects built here get OCMD written into a new
    // dictionary.
    entries.Initialize();
    return entries;
  }

  internal override void Initialize()
  {
    this.SetFlags(PdfObjectType2.OCMD);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override PdfObjectType2 GetFlags()
  {
    return PdfObjectHelper.aolx((ObjectBase) this, true, PdfObjectType2.OCMD);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override void SetFlags(
    PdfObjectType2 a)
  {
    PdfObjectHelper.aolz((ObjectBase) this, a, true, PdfObjectType2.OCMD);
  }

  private PdfValue GetEntryValue() => this.amnz.biky(PdfNameEntries.EntryValue);

  private void SetEntryValue(PdfValue a) => this.amnz.bikz(PdfNameEntries.EntryValue, (object) a);

  /// <summary>
  /// Reading through object means a stored value of another type throws InvalidCastException, while
  /// a missing value comes back as null.
  /// </summary>
  private BinarySequence GetNameValue() => (BinarySequence) (object) this.amnz.biky(PdfNameEntries.NameValue);

  private void SetNameValue(BinarySequence a) => this.amnz.bikz(PdfNameEntries.NameValue, (object) a);

  private PdfArray GetArrayValue() => (PdfArray) (object) this.amnz.biky(PdfNameEntries.ArrayValue);

  private void SetArrayValue(PdfArray a) => this.amnz.bikz(PdfNameEntries.ArrayValue, (object) a);

  /// <summary>
  /// Shares the NameValue key with SetNameValue, so either call overwrites what the other stored.
  /// </summary>
  private void SetVisibilityPolicy(dok a)
  {
    // AnyOn is written as null instead of a mapped code, and every other value is converted by
    // EnumMapper.ToInvCode.
    this.amnz.bikz(PdfNameEntries.NameValue, a != dok.AnyOn ? (object) EnumMapper.ToInvCode<dok>(a) : (object) null);
  }
}
