/*
 * Models a PDF signature form field that is backed by a dictionary. The static constructor defines
 * the descriptor for seedValueKey and registers a factory that turns dictionaries into
 * SignatureField instances. The field's value is a signature dictionary kept in the base
 * ValueObject, and setting it marks the lazily created appearance dirty. The CreateFieldEntry
 * overloads build an axp object and store its dictionary under seedValueKey. The signing methods
 * check the argument and the owning document, then attach a signature and record it as the value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class SignatureField : FormFieldBase
{
  static SignatureField()
  {
    // The key expects a dictionary stored as an indirect object and is tagged with PDF 1.5.
    SignatureField.seedValueKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864717718), PdfObjectType2.Dictionary, 454, PdfVersion.PDF_1_5, PdfRequirement.Indirect, new PdfRequirement?());
    DataSource2.bnmd(TypeFactory.axri<SignatureField>((Func<PdfDictionary, SignatureField>) (a => new SignatureField(a))));
  }

  internal SignatureField(PdfDictionary dictionary) : base(dictionary)
  {
  }

  internal static SignatureField Create(BoundingBox2 bounds)
  {
    // A new empty dictionary is created. The overridden initializer then runs the base setup with
    // the bounds and sets the field type to Signature.
    SignatureField signatureField = new SignatureField(PdfDictionary.Create());
    signatureField.__n261a26a857acbe9fc60148c4(bounds);
    return signatureField;
  }

  private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 a)
  {
    base.__n261a26a857acbe9fc60148c4(a);
    this.SetFieldType(FormFieldType.Signature);
  }

  [SpecialName]
  public override ControlKind GetFieldReference() => ControlKind.Signature;

  public ifh GetAppearance()
  {
    // Created on first use and then cached, so repeated calls return the same appearance object.
    return this.appearance ?? (this.appearance = new ifh(this));
  }

  [SpecialName]
  private protected override AnnotationBase2 GetActionCore() => (AnnotationBase2) this.GetAppearance();

  private protected override object ValueObject
  {
    // ValueObject reads SignatureValue and writes through its setter, casting the incoming object
    // to SignatureDictionary.
    get => (object) this.SignatureValue;
    set => this.SignatureValue = (SignatureDictionary) value;
  }

  public SignatureDictionary SignatureValue
  {
    set
    {
      if (value != null)
        throw new InvalidOperationException(ResourceStrings.GetString(-1864717729));
      this.ApplySignatureValue(value);
    }
  }

  public bool IsRequired()
  {
    return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Required);
  }

  public void SetRequired(bool a)
  {
    // Required is a single flag. This sets or clears only that flag and writes the whole flag set
    // back.
    this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Required, a));
  }

  private void ApplySignatureValue(SignatureDictionary a)
  {
    // A null signature clears the base value. Otherwise the signature's dictionary, passed through
    // cptf(), is stored. The appearance is marked dirty either way, and the document's signature
    // flags are updated only when the value is cleared.
    base.ValueObject = a?.GetDictionary().cptf();
    this.GetAppearance().MarkDirty();
    if (a != null)
      return;
    this.Document?.UpdateSignatureFlags();
  }

  public axp ClearFieldEntry
  {
    set
    {
      if (value != null)
        throw new InvalidOperationException(ResourceStrings.GetString(-1864718031));
      this.ccyg.Remove(SignatureField.seedValueKey.cgpn());
    }
  }

  public axp CreateFieldEntry()
  {
    axp b = axp.zmk();
    // The new object's dictionary is stored in ccyg under seedValueKey through
    // SetInheritableValue, and that same object is returned to the caller.
    this.ccyg.SetInheritableValue(SignatureField.seedValueKey, b.__n40a31f4507e2f97af99c23f0().cptf());
    return b;
  }

  private axp CreateFieldEntry(
    bool A_0,
    IEnumerable<string> A_1,
    int? A_2,
    string A_3)
  {
    // A null or empty name list is rejected with ArgumentNullException. The A_3 text chosen by the
    // calling overload is passed as its second argument.
    if (A_1 == null || !Enumerable.Any<string>(A_1))
      throw new ArgumentNullException(ResourceStrings.GetString(-1864717940), A_3);
    axp b = axp.zmk(A_0, A_1, A_2);
    this.ccyg.SetInheritableValue(SignatureField.seedValueKey, b.__n40a31f4507e2f97af99c23f0().cptf());
    return b;
  }

  public axp CreateFieldEntry(bool a, IEnumerable<string> b)
  {
    return this.CreateFieldEntry(a, b, new int?(), ResourceStrings.GetString(-1864717885));
  }

  public axp CreateFieldEntry(bool a, string[] b)
  {
    // Array overloads pass their length as A_2, while enumerable overloads pass no count.
    return this.CreateFieldEntry(a, (IEnumerable<string>) b, b != null ? new int?(b.Length) : new int?(), ResourceStrings.GetString(-1864717885));
  }

  public axp CreateFieldEntry(bool a, IEnumerable<FormFieldBase> b)
  {
    // Form fields are mapped to their full names through Select. The Any check in the core method
    // calls GetFullName on the first field before axp.zmk runs.
    return this.CreateFieldEntry(a, b != null ? Enumerable.Select<FormFieldBase, string>(b, (Func<FormFieldBase, string>) (f => f.GetFullName())) : (IEnumerable<string>) null, new int?(), ResourceStrings.GetString(-1864715903));
  }

  public axp CreateFieldEntry(bool a, FormFieldBase[] b)
  {
    IEnumerable<string> names = b != null ? Enumerable.Select<FormFieldBase, string>((IEnumerable<FormFieldBase>) b, (Func<FormFieldBase, string>) (f => f.GetFullName())) : (IEnumerable<string>) null;
    return this.CreateFieldEntry(a, names, b != null ? new int?(b.Length) : new int?(), ResourceStrings.GetString(-1864715903));
  }

  /// <summary>
  /// Overloads without the boolean pass false for A_0.
  /// </summary>
  public axp CreateFieldEntry(IEnumerable<string> a) => this.CreateFieldEntry(false, a, new int?(), ResourceStrings.GetString(-1864717885));

  public axp CreateFieldEntry(string[] a)
  {
    return this.CreateFieldEntry(false, (IEnumerable<string>) a, a != null ? new int?(a.Length) : new int?(), ResourceStrings.GetString(-1864717885));
  }

  public axp CreateFieldEntry(IEnumerable<FormFieldBase> a)
  {
    return this.CreateFieldEntry(false, a != null ? Enumerable.Select<FormFieldBase, string>(a, (Func<FormFieldBase, string>) (f => f.GetFullName())) : (IEnumerable<string>) null, new int?(), ResourceStrings.GetString(-1864715903));
  }

  public axp CreateFieldEntry(FormFieldBase[] a)
  {
    IEnumerable<string> names = a != null ? Enumerable.Select<FormFieldBase, string>((IEnumerable<FormFieldBase>) a, (Func<FormFieldBase, string>) (f => f.GetFullName())) : (IEnumerable<string>) null;
    return this.CreateFieldEntry(false, names, a != null ? new int?(a.Length) : new int?(), ResourceStrings.GetString(-1864715903));
  }

  public SignatureDictionary CreateAppearance(string a, string b) => this.CreateAppearance(new auk(a, b));

  public SignatureDictionary CreateAppearance(object a) => this.CreateAppearance(new auk(a));

  public SignatureDictionary CreateAppearance(Func<Stream, byte[]> A_1, SignatureSubFilter A_2, int A_3)
  {
    return this.CreateAppearance((auk) new StreamDataSource(A_1, A_2, A_3));
  }

  /// <summary>
  /// Every CreateAppearance overload ends here. Each wraps its input in an auk, or a
  /// StreamDataSource for the delegate form, before AttachSignature runs.
  /// </summary>
  public SignatureDictionary CreateAppearance(auk a) => this.AttachSignature(a, ResourceStrings.GetString(-1864718286));

  public SignatureDictionary AttachAppearanceObject(TimestampAuthorityClient a) => this.AttachSignature(a, ResourceStrings.GetString(-1864718299));

  private SignatureDictionary AttachSignature(FontResources A_1, string A_2)
  {
    // The order matters. The argument and the owning document are checked first. Then an existing
    // signature is asked to take the new source through WriteSignature. Only if there is none, or
    // it returns false, is a new signature made through AttachTo and the source's factory method.
    if (A_1 == null)
      throw new ArgumentNullException(A_2);
    FdfDocument document = this.Document;
    if (document == null)
      throw new InvalidOperationException(ErrorMessages2.cenc(this.GetFullName()));
    SignatureDictionary signature = this.SignatureValue;
    if (signature != null && signature.WriteSignature(A_1))
      return signature;
    document.AttachTo(this, A_1);
    signature = A_1.__n4ae2f7396ccd87d5cdd5fab0(this);
    // When HasSigningTime is true, the call throws if any signature field in the document already
    // has a value. Otherwise the signature is passed to the catalog's ctsm.
    if (signature.HasSigningTime())
    {
      if (Enumerable.Any<FormFieldBase>((IEnumerable<FormFieldBase>) document.GetAnnotationCollection(), (Func<FormFieldBase, bool>) (f => f.GetFieldReference() == ControlKind.Signature && f.Value != null)))
        throw new InvalidOperationException(ResourceStrings.GetString(-1864718317));
      document.GetCatalog().ctsm(signature);
    }
    // Storing the signature as this field's value also marks the appearance dirty.
    this.ApplySignatureValue(signature);
    return signature;
  }

  internal override Annotation CreateFrom(BoundingBox2 a)
  {
    return (Annotation) SignatureField.Create(a);
  }

  internal void UpdateSigningTime(DateTimeOffset? A_1, DateTimeOffset A_2)
  {
    // When the name is inherited, every SignatureField among the items enumerated from
    // coeh().afvf() gets the signing time update, and other item types are skipped. Otherwise only
    // this field's appearance is updated.
    if (this.IsNameInherited())
    {
      using (EntryCollectionBase<Element2>.SequenceEnumerator enumerator = this.coeh().afvf().bltl())
      {
        while (enumerator.MoveNext())
        {
          if ((object) enumerator.Current is SignatureField signatureField)
            signatureField.GetAppearance().bven(A_1, A_2);
        }
      }
    }
    else
      this.GetAppearance().bven(A_1, A_2);
  }
}
