/*
 * A list box form field whose value lives in the PDF object held in cfno: a PdfString when one
 * item is chosen, a PdfArray of strings when several are, and null when none is. ReadSelection
 * turns that object back into a string or string array, and StoreValue goes the other way.
 * Selection edits go through the index-level calls and then bvfy, while UpdateValueFromSelection
 * rebuilds the stored value from the selected indices. The selected index is a separate dictionary
 * entry, checked against the item count on write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ListBoxControl : dal
{
    private static readonly VersionedName SelectedIndexDef = new VersionedName(StringTable.bvwc(-1061103718), PdfObjectType.Number, 453, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    private ICollection<int> selectedIndices;

    private ICollection<bud> selectedItems;

    static ListBoxControl()
    {
      // Registers the dictionary-to-ListBoxControl factory once, when the type is first used.
      ObjectSource.tnn(PdfObjectFactory.ForDictionary<ListBoxControl>(new Func<PdfDictionary, ListBoxControl>(ListBoxControl.Factories.Instance2.CreateInstance)));
    }

    internal ListBoxControl(PdfDictionary dictionary)
      : base(dictionary)
    {
    }

    internal static ListBoxControl Create(BoundingBox3 bounds)
    {
      ListBoxControl control = new ListBoxControl(PdfDictionary.bika());
      control.__n7b348275aa4a546d96ca70fa(bounds);
      return control;
    }

    public override ControlKind ControlType() => ControlKind.ListBox;

    private protected override object GetValue() => this.ReadSelection();

    private protected override void SetValue(object value) => this.ApplySelection(value);

    public object ReadSelection()
    {
      // Mirrors StoreValue: a string yields a string, an array yields a string[], and any other
      // object, or none, yields null.
      switch (this.cfno)
      {
        case PdfString text:
          return text.ToString();
        case PdfArray array:
          // Each array element is cast to PdfString, so an element of another type makes the cast
          // throw rather than being skipped.
          return array.Select<PdfValue, string>(ListBoxControl.Factories.Instance2.ItemToString).ToArray<string>();
        default:
          return null;
      }
    }

    public void ApplySelection(object value)
    {
      this.StoreValue(value);
      this.akpw();
    }

    internal override string ItemsText()
    {
      StringBuilder builder = StringBuilderPool.awai(16);
      using (EnumerableView<bud>.ShapeNodeEnumerator enumerator = this.akov().bcng())
      {
        while (enumerator.MoveNext())
        {
          bud current = enumerator.Current;
          builder.Append(current.abxr()).Append('\r');
        }
      }
      // Drops the trailing '\r', so items whose text is "A" and "B" give "A\rB". With no items the
      // builder stays empty and nothing is trimmed.
      if (builder.Length > 0)
        builder.Length -= 1;
      return StringBuilderPool.awak(builder);
    }

    internal override void SetItemsText(string text)
    {
    }

    public bool IsMultiSelect() => FlagExtensions.ContainsFlags(this.awdz(), aqc.MultiSelect);

    public void SetMultiSelect(bool value)
    {
      // When the mode already matches, nothing changes and no notification is sent.
      if (this.IsMultiSelect() == value)
        return;
      // Leaving multi-select with two or more items chosen keeps only the first selected index.
      // The selection is cleared, that index is re-added and the value is rebuilt, so the value
      // becomes a single string.
      if (this.IsMultiSelect() && !value && this.akpn() > 1)
      {
        int first = this.akpm(0);
        this.akpq();
        this.akpo(first);
        this.UpdateValueFromSelection();
      }
      this.awea(FlagExtensions.SetFlags(this.awdz(), aqc.MultiSelect, value));
      this.bvfp().mrp();
    }

    public ICollection<int> SelectedIndices
    {
      get
      {
        // Created on first access over akov() and cached, so later calls return the same
        // collection object.
        if (this.selectedIndices == null)
          this.selectedIndices = new abo(this.akov());
        return this.selectedIndices;
      }
    }

    public ICollection<bud> SelectedItems
    {
      get
      {
        if (this.selectedItems == null)
          this.selectedItems = new gpa(this.akov());
        return this.selectedItems;
      }
    }

    /// <summary>
    /// Falls back to 0 when the entry is absent or is not a PdfInteger.
    /// </summary>
    public int GetSelectedIndex() => (this.awej(ListBoxControl.SelectedIndexDef) as PdfInteger)?.bqgd() ?? 0;

    public void SetSelectedIndex(int index)
    {
      // The change is measured before writing, so the notification below fires only when the index
      // really differs.
      bool changed = this.GetSelectedIndex() != index;
      PdfDictionary dictionary = this.awda();
      VersionedName key = ListBoxControl.SelectedIndexDef;
      // Valid indices run from 0 to the item count minus 1. With 3 items, 3 or -1 throws, and with
      // no items every index throws.
      if (index < 0 || index >= this.akov().Count)
        throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061103725), index, RangeFormatter.bqkw(0, this.akov().Count - 1));
      // The entry is rewritten even when unchanged; only the bvfp().mrp() call is skipped.
      dictionary.bikz(key, PdfInteger.bqgf(index));
      if (!changed)
        return;
      this.bvfp().mrp();
    }

    private protected override void SetItemSelected(int index, bool selected)
    {
      // true routes the index to akpo and false routes it to akpp; bvfy runs in both cases.
      if (selected)
        this.akpo(index);
      else
        this.akpp(index);
      this.bvfy();
    }

    private protected override void ClearSelection()
    {
      this.akpq();
      this.bvfy();
    }

    private protected override void UpdateValueFromSelection()
    {
      int count = this.akpn();
      // A single selection is stored as a plain string, not a one-element array, which matches
      // what ReadSelection returns for one item. Two or more selections become a string array in
      // akpm order.
      switch (count)
      {
        case 0:
          this.StoreValue(null);
          break;
        case 1:
          this.StoreValue(this.akpx(this.akpm(0)));
          break;
        default:
          string[] values = new string[count];
          for (int index = 0; index < count; ++index)
            values[index] = this.akpx(this.akpm(index));
          this.StoreValue(values);
          break;
      }
    }

    internal void StoreValue(object value)
    {
      // Only string and string[] are kept. null and every other type, such as a List<string> or an
      // int, clear the value instead of throwing.
      switch (value)
      {
        case string text:
          this.cfno = PdfString.brfa(text);
          break;
        case string[] items:
          this.cfno = PdfArray.bbxq<PdfString>(items.Select<string, PdfString>(ListBoxControl.Factories.Instance2.ParseItem));
          break;
        case null:
          this.cfno = null;
          break;
        default:
          this.cfno = null;
          break;
      }
    }

    internal override hie CreateWrapper(BoundingBox3 bounds) => ListBoxControl.Create(bounds);

    [Serializable]
    private sealed class Factories
    {
      public static readonly ListBoxControl.Factories Instance2;

      static Factories()
      {
        ListBoxControl.Factories.Instance2 = new ListBoxControl.Factories();
      }

      public Factories()
      {
      }

      internal ListBoxControl CreateInstance(PdfDictionary dictionary) => new ListBoxControl(dictionary);

      internal string ItemToString(PdfValue value) => ((PdfString) value).ToString();

      internal PdfString ParseItem(string text) => PdfString.brfa(text);
    }
}
