/*
 * Exposes the field list of a submit or reset form action as a collection of field names, stored
 * as an optional array entry in the action dictionary. A missing array means All is true. Any
 * present array, even an empty one, limits the action to the listed fields. Every write path goes
 * through GetOrCreateFieldArray, so adding, setting or inserting an item also turns All off. Items
 * are stored either as field references or as name strings, and GetFieldName turns either kind
 * back into a name.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a collection of fields to be included or excluded when submitting or resetting a form.
/// </summary>
public sealed partial class PdfFormActionSelectedFieldCollection : PdfCollection<string>
{
    /// <summary>
    /// The action dictionary is kept rather than the array itself, because All can remove or
    /// replace the array entry at any time.
    /// </summary>
    internal PdfFormActionSelectedFieldCollection(GemBox.Pdf.Objects.PdfDictionary dictionary) : base(bnnr) {
        bnns = dictionary;
    }
    /// <summary>
    /// bnnq describes the optional array entry that FieldArray reads and writes, and bnnr is the
    /// per-item descriptor passed to every array access below.
    /// </summary>
    static PdfFormActionSelectedFieldCollection() {
        bnnq = new enl(heo.bhme(-491740439), dfa.Array, 460, PdfVersion.PDF_1_0, aly.Optional);
        bnnr = new fzl((dfa)80, 460, aly.Required);
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override PdfBasicCollection Source {
        get {
            throw new System.NotSupportedException();
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfArray FieldArray {
        get {
            return (PdfArray)bnns.bovm(bnnq);
        }
        set {
            bnns.bovn(bnnq, value);
        }
    }
    /// <summary>
    /// If no array exists, this creates and stores an empty one, so All becomes false as a side
    /// effect.
    /// </summary>
    private PdfArray GetOrCreateFieldArray() {
        PdfArray array = FieldArray;
        if (array == null) {
            FieldArray = array = PdfArray.Create();
        }
        return array;
    }
    /// <summary>
    /// Gets or sets a value indicating whether all fields of the form should be included or excluded depending on
    /// <see cref="Excluded"/> property.
    /// </summary>
    public bool All {
        get {
            return FieldArray == null;
        }
        set {
            // Acts only on a real change, so setting false when All is already false keeps the
            // existing items, while setting true discards the array and every item in it.
            if (value != All) {
                FieldArray = value ? null : PdfArray.Create();
            }
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the fields in this collection should be excluded from being submitted
    /// or reset. If <c>false</c>, the fields in the collection are included and all others excluded.
    /// </summary>
    public bool Excluded {
        get {
            return fzx.ayxu((int)PdfSubmitFormAction.bnyw(bnns), 1);
        }
        set {
            if (value != Excluded) {
                PdfSubmitFormAction.bnyx(bnns, (ni)fzx.ayxv((int)PdfSubmitFormAction.bnyw(bnns), 1, value));
            }
        }
    }
    /// <summary>
    /// Adds specified <paramref name="field"/> at the end of the collection.
    /// </summary>
    /// <param name="field">The treated object.</param>
    public void Add(PdfField @field) {
        bdd.wbx(@field, "field");
        PdfArray array = GetOrCreateFieldArray();
        int index = array.Count;
        fzl itemEntry = bnnr;
        // A field that has an indirect reference is stored by reference; otherwise its current
        // Name is copied into a string, which does not follow later renames.
        PdfBasicObject item = @field.__n431ec9a8fd0b0c802600a79f().Indirect;
        if (item == null) {
            item = PdfString.Create(@field.Name);
        }
        array.bopr(index, itemEntry, item);
    }
    [SpecialName]
    private protected override int __nc1f0ae2e149c4e1ad628cd0c() {
        return FieldArray?.Count ?? 0;
    }
    [SpecialName]
    private protected override int __n72127d94c95f440b8d929fce() {
        return FieldArray?.boqy() ?? 0;
    }
    /// <summary>
    /// Items are converted by GetFieldName and PdfString.Create in the overrides below, so the base
    /// conversion hooks are not supported.
    /// </summary>
    private protected override string __n1fe9864228a9337198bcb48c(PdfBasicObject value) {
        throw new System.NotSupportedException();
    }
    private protected override PdfBasicObject __n868a1033ece49b67e55c1819(string value) {
        throw new System.NotSupportedException();
    }
    private protected override string __na00126ec093b0ecf85bd627b(int index) {
        if (index < 0 || index >= __nc1f0ae2e149c4e1ad628cd0c()) {
            throw new System.ArgumentOutOfRangeException("index", index, dpa.ajmw(0, __nc1f0ae2e149c4e1ad628cd0c() - 1));
        }
        PdfBasicObject item = FieldArray?.bopn(index, bnnr);
        if (item == null) {
            return null;
        }
        return GetFieldName(item);
    }
    private protected override void __n0597373b12e7c9d8452f54e4(int index, string value) {
        if (index < 0 || index >= __nc1f0ae2e149c4e1ad628cd0c()) {
            throw new System.ArgumentOutOfRangeException("index", index, dpa.ajmw(0, __nc1f0ae2e149c4e1ad628cd0c() - 1));
        }
        bdd.wbx(value, "value");
        GetOrCreateFieldArray().bopo(index, bnnr, PdfString.Create(value));
    }
    private protected override void __n695080490179a06c1592e78f(int index, string value) {
        if (index < 0 || index > __nc1f0ae2e149c4e1ad628cd0c()) {
            throw new System.ArgumentOutOfRangeException("index", index, dpa.ajmw(0, __nc1f0ae2e149c4e1ad628cd0c()));
        }
        bdd.wbx(value, "value");
        GetOrCreateFieldArray().bopr(index, bnnr, PdfString.Create(value));
    }
    private protected override void __nf4aaff3ce21c95ccfbb8f45d(int index) {
        // With no array the call does nothing. Removing the last item leaves an empty array rather
        // than none, so All stays false.
        FieldArray?.RemoveAt(index);
    }
    /// <summary>
    /// A linear search that compares resolved names, so a stored reference and a stored string
    /// naming the same field both match. It returns -1 when there is no array or no match.
    /// </summary>
    private protected override int __nfca0078187f63121dfa0eaf8(string value) {
        PdfArray array = FieldArray;
        if (array != null) {
            for (int i = 0; i < array.Count; i++) {
                if (GetFieldName(array.bopn(i, bnnr)) == value) {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// A dictionary is resolved to a field, reusing brjb when it already holds a PdfField and
    /// otherwise creating one with PdfField.bnkw. A string is returned as its text, and any other
    /// object yields null.
    /// </summary>
    private static string GetFieldName(PdfBasicObject item) {
        PdfField field;
        switch (item) {
            case PdfDictionary dictionary:
                field = dictionary.brjb as PdfField ?? PdfField.bnkw(dictionary);
                return field.Name;
            case PdfString text:
                return text.ToString();
        }
        return null;
    }
}
