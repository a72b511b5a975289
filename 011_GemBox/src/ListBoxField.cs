/*
 * Models a list box form field stored in a PDF dictionary. Its value is kept raw, as a PDF string
 * for one selection or an array of strings for several, and GetValue turns either form back into a
 * string or a string array. Selection changes go through the selected-index helpers and are then
 * synced. UpdateValueFromSelection rebuilds the raw value from the selected options' values. A
 * numeric dictionary entry holds an index; it is read with inheritance and defaults to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed partial class ListBoxField : Owner
{
    static ListBoxField()
    {
        defaultFlags = new PdfDictionaryKey(StringLookup.Get(-1326404155), PdfObjectTypeMask.Number, 453, ExtentSize.PDF_1_0, ResolutionMode.Optional, default(ResolutionMode?));
        IContentSource2.Register(ObjectFactory.Create<ListBoxField>(dictionary => new ListBoxField(dictionary)));
    }

    internal ListBoxField(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    internal static ListBoxField Create(RectangleBase bounds)
    {
        ListBoxField field = new ListBoxField(PdfDictionary.Create());
        field.Initialize(bounds);
        return field;
    }

    public override FormFieldType GetFieldType()
    {
        return FormFieldType.ListBox;
    }

    private protected override object GetValueObject()
    {
        return GetValue();
    }

    private protected override void SetValueObject(object value)
    {
        SetValue(value);
    }

    public object GetValue()
    {
        object value = base.RawValue;
        if (value is PdfString text)
        {
            return text.ToString();
        }
        if (value is PdfArray array)
        {
            // Every array item is cast to a PDF string, so an item of any other type throws.
            return array.Select(item => ((PdfString)item).ToString()).ToArray();
        }
        // Any other raw type, including null, yields null.
        return null;
    }

    public void SetValue(object value)
    {
        SetValueInternal(value);
        OnValueChanged();
    }

    internal override string GetDisplayText()
    {
        StringBuilder builder = TextBuilder.Acquire(16);
        using (var enumerator = GetOptions().GetStructEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Each option's text is followed by a carriage return, and the final one is
                // trimmed below, so options "A" and "B" yield "A\rB".
                builder.Append(enumerator.Current.GetText()).Append('\r');
            }
        }
        if (builder.Length > 0)
        {
            // Removes only the trailing carriage return; an empty option list gives an empty
            // string.
            builder.Length--;
        }
        return TextBuilder.GetStringAndRelease(builder);
    }

    /// <summary>
    /// Display text is derived from the options, so setting it has no effect.
    /// </summary>
    internal override void SetDisplayText(string text)
    {
    }

    public bool IsMultiSelect()
    {
        return FlagHelper.IsSet(GetFieldFlags(), ChoiceFlags.MultiSelect);
    }

    public void SetMultiSelect(bool value)
    {
        if (IsMultiSelect() != value)
        {
            // Turning multi-select off while more than one item is selected keeps only the first
            // selected index. The value is rebuilt before the flag changes.
            if (IsMultiSelect() && !value && GetSelectedCount() > 1)
            {
                int firstIndex = GetSelectedIndex(0);
                ClearSelectedIndices();
                AddSelectedIndex(firstIndex);
                UpdateValueFromSelection();
            }
            SetFieldFlags(FlagHelper.With(GetFieldFlags(), ChoiceFlags.MultiSelect, value));
            // The appearance is invalidated only when the flag actually changes.
            GetAppearance().Invalidate();
        }
    }

    public ICollection<int> SelectedIndices
    {
        get
        {
            // The selection collections are created lazily over the current options and cached.
            if (selectedIndices == null)
            {
                selectedIndices = new SelectedIndexCollection(GetOptions());
            }
            return selectedIndices;
        }
    }

    public ICollection<NamedValue> SelectedItems
    {
        get
        {
            if (selectedItems == null)
            {
                selectedItems = new SelectedItemCollection(GetOptions());
            }
            return selectedItems;
        }
    }

    public int GetIndex()
    {
        // A missing entry yields 0.
        return ((PdfInteger)GetInheritedValue(defaultFlags))?.GetValue() ?? 0;
    }

    public void SetIndex(int index)
    {
        // changed is computed before validation, but the appearance is invalidated only after a
        // valid index has been stored.
        bool changed = GetIndex() != index;
        PdfDictionary dictionary = GetDictionary();
        // The valid range is 0 to the option count minus one. With 4 options, 3 is accepted and 4
        // throws; with no options, every index throws.
        if (index < 0 || index >= GetOptions().Count)
        {
            throw new ArgumentOutOfRangeException(StringLookup.Get(-1326404150), index, ErrorMessages.ValueMustBeBetween(0, GetOptions().Count - 1));
        }
        dictionary.Set(defaultFlags, PdfInteger.Create(index));
        if (changed)
        {
            GetAppearance().Invalidate();
        }
    }

    private protected override void SetItemSelected(int index, bool selected)
    {
        if (selected)
        {
            AddSelectedIndex(index);
        }
        else
        {
            RemoveSelectedIndex(index);
        }
        SyncSelection();
    }

    private protected override void ClearSelection()
    {
        ClearSelectedIndices();
        SyncSelection();
    }

    private protected override void UpdateValueFromSelection()
    {
        int count = GetSelectedCount();
        // No selection clears the value, one selection stores a single string, and more store an
        // array in selection order.
        switch (count)
        {
            case 0:
                SetValueInternal(null);
                return;
            case 1:
                SetValueInternal(GetOptionValue(GetSelectedIndex(0)));
                return;
            default:
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = GetOptionValue(GetSelectedIndex(i));
                }
                SetValueInternal(values);
                return;
        }
    }

    internal void SetValueInternal(object value)
    {
        // A string becomes a PDF string and a string array becomes a PDF array. Anything else,
        // including null, clears the raw value.
        if (value is string text)
        {
            base.RawValue = PdfString.FromString(text);
        }
        else if (value is string[] texts)
        {
            base.RawValue = PdfArray.Create<PdfString>(texts.Select(item => PdfString.FromString(item)));
        }
        else
        {
            base.RawValue = null;
        }
    }

    internal override AnnotationBase CreateAnnotation(RectangleBase bounds)
    {
        return Create(bounds);
    }
}
