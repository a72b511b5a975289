/*
 * Models a list box choice field whose stored value is a single string, an array of strings, or
 * nothing. Selection is changed with bnig, bnih and bnii. __n0743453969d570c5a7b30fe0 turns the
 * current selection into the stored value through bnpp, and public Value writes use bnpp followed
 * by bnio. MultipleSelection and TopIndex keep the value and appearance in step with the field
 * flags. SelectedIndices and SelectedItems are views over Items, created on first use and cached.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a list box form field (PDF 32000-2:2020, 12.7.4.4).
/// </summary>
public sealed partial class PdfListBoxField : PdfChoiceField
{
    static PdfListBoxField() {
        bnpl = new enl(heo.bhme(-491740851), dfa.Number, 453, PdfVersion.PDF_1_0, aly.Optional);
        PdfBasicCollection.boqm(gzk.bfzp<PdfListBoxField>((PdfDictionary dictionary) => {
            return new PdfListBoxField(dictionary);
        }));
    }
    internal PdfListBoxField(PdfDictionary dictionary) : base(dictionary) {
    }
    internal static PdfListBoxField bnpo(PdfRectangle rectangle) {
        PdfListBoxField field = new PdfListBoxField(PdfDictionary.Create());
        field.__n590e1dcde69cd120ae7cdc8e(rectangle);
        return field;
    }
    /// <summary>
    /// Gets a field type.
    /// </summary>
    public override PdfFieldType FieldType {
        get {
            return PdfFieldType.ListBox;
        }
    }
    [SpecialName]
    private protected override object __n0daf778bb86f61f73893e4f5() {
        return Value;
    }
    [SpecialName]
    private protected override void __nea865d49c5da9a5c5556556f(object value) {
        Value = value;
    }
    /// <summary>
    /// Gets or sets the field value.
    /// Value can be of type <see cref="String"/>, <see cref="String"/>[] or <c>null</c>.
    /// If the field does not contain any value a <c>null</c> value is returned.
    /// </summary>
    /// <exception cref="ArgumentException"><see cref="PdfListBoxField"/> does not contain given <paramref name="value"/>.</exception>
    public new object Value {
        get {
            switch (base.brik) {
                case PdfString text:
                    return text.ToString();
                case PdfArray array:
                    // Each array element is cast to PdfString, so an element of any other type
                    // throws InvalidCastException.
                    return array.Select((PdfBasicObject item) => ((PdfString)item).ToString()).ToArray();
            }
            return null;
        }
        set {
            bnpp(value);
            bnio();
        }
    }
    [SpecialName]
    internal override string __nab64428f5864bc52cfb95519() {
        // Joins the item values with carriage returns and then drops the trailing one. Items "a",
        // "b" and "c" give "a\rb\rc", and no items give an empty string.
        StringBuilder builder = hcj.bguc(16);
        foreach (PdfChoiceFieldItem item in Items) {
            builder.Append(item.Value).Append('\r');
        }
        if (builder.Length > 0) {
            builder.Length--;
        }
        return hcj.bgue(builder);
    }
    [SpecialName]
    internal override void __n208876c78db25da9dcd71e0c(string value) {
    }
    /// <summary>
    /// Gets or sets a value indicating whether multiple selection form field is on (<c>true</c>) or off (<c>false</c>).
    /// </summary>
    public bool MultipleSelection {
        get {
            return ag.iaq(bnkh(), gqp.MultiSelect);
        }
        set {
            if (MultipleSelection != value) {
                // Turning multi-select off while several items are selected keeps only the first
                // selected index. The stored value is rebuilt before the flag changes, so a single
                // string replaces the array.
                if (MultipleSelection && !value && bnif() > 1) {
                    int firstSelected = bnie(0);
                    bnii();
                    bnig(firstSelected);
                    __n0743453969d570c5a7b30fe0();
                }
                bnki(ag.iar(bnkh(), gqp.MultiSelect, value));
                Appearance.bkvd();
            }
        }
    }
    /// <summary>
    /// Gets a collection of the selected field item indices.
    /// </summary>
    public System.Collections.Generic.ICollection<int> SelectedIndices {
        get {
            if (bnpm == null) {
                bnpm = new bud(Items);
            }
            return bnpm;
        }
    }
    /// <summary>
    /// Gets a collection of the selected field items.
    /// </summary>
    public System.Collections.Generic.ICollection<PdfChoiceFieldItem> SelectedItems {
        get {
            if (bnpn == null) {
                bnpn = new bnx(Items);
            }
            return bnpn;
        }
    }
    /// <summary>
    /// Gets or sets index of the first visible item.
    /// </summary>
    public int TopIndex {
        get {
            // A missing entry reads as 0.
            return ((PdfInteger)this.bnkq(bnpl))?.Value ?? 0;
        }
        set {
            // The change is computed before validation. The entry is rewritten even when the value
            // is unchanged, but the appearance is refreshed only when it changed.
            bool changed = !(TopIndex == value);
            PdfDictionary dictionary = bnjx();
            enl entry = bnpl;
            // The valid range is 0 to Items.Count-1, so with no items every value throws.
            if (value < 0 || value >= Items.Count) {
                throw new System.ArgumentOutOfRangeException("value", value, dpa.ajmw(0, Items.Count - 1));
            }
            dictionary.bovn(entry, PdfInteger.Create(value));
            if (changed) {
                Appearance.bkvd();
            }
        }
    }
    private protected override void __n1987e07fa9f4a47b303b8d2c(int index, bool selected) {
        if (selected) {
            bnig(index);
        } else {
            bnih(index);
        }
        bobj();
    }
    private protected override void __n0d7ab182b004c91677ea27f7() {
        bnii();
        bobj();
    }
    private protected override void __n0743453969d570c5a7b30fe0() {
        // Zero selections store null, one stores a single string, and more store an array. For
        // example, if bnie returns 1 and 3 for positions 0 and 1, the array holds bnip(1) and
        // bnip(3).
        int count = bnif();
        switch (count) {
            case 0:
                bnpp(null);
                return;
            case 1:
                bnpp(bnip(bnie(0)));
                return;
            default:
                string[] values = new string[count];
                for (int i = 0; i < count; i++) {
                    values[i] = bnip(bnie(i));
                }
                bnpp(values);
                return;
        }
    }
    internal void bnpp(object value) {
        switch (value) {
            case null:
                base.brik = null;
                break;
            case string text:
                base.brik = PdfString.Create(text);
                break;
            case string[] texts:
                base.brik = PdfArray.Create(texts.Select((string item) => {
                    return PdfString.Create(item);
                }));
                break;
            // A value of any other type clears the field instead of throwing.
            default:
                base.brik = null;
                break;
        }
    }
    internal override PdfAnnotation __n054a7acf0d86d65017217007(PdfRectangle rectangle) {
        return bnpo(rectangle);
    }
}
