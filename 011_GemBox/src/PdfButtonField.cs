/*
 * Models a PDF button form field whose state is a name, optionally mapped through an options array
 * of strings. IsOn compares the group's on state with its current state, and SetOn writes either
 * the on state or an empty value. Value and GetSelectedValue translate names into strings through
 * AttributeValueToReference. CopyFrom copies the selected value before the on state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal abstract partial class PdfButtonField : PdfPage
{
    private static readonly PdfDictionaryKey OptionsKey;
    private static readonly ColumnDescriptor OptionDescriptor;
    private UIStructureExtraData group;

    private protected PdfButtonField(PdfDictionary dictionary) : base(dictionary)
    {
    }

    static PdfButtonField()
    {
        // The options entry is an optional array; each element read through OptionDescriptor must
        // be a string.
        OptionsKey = new PdfDictionaryKey(StringLookup.Get(-1326404976), PdfObjectTypeMask.Array, 440, ExtentSize.PDF_1_0, ResolutionMode.Optional, default(ResolutionMode?));
        OptionDescriptor = new ColumnDescriptor(PdfObjectTypeMask.String, 440, ResolutionMode.Required, default(ResolutionMode?));
    }

    private protected override void InitializePdfDictionary(RectangleBase rectangle)
    {
        base.InitializePdfDictionary(rectangle);

        SetPdfDictionaryType(PdfDictionaryType.Button);
    }

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public UIStructureExtraData GetGroup()
        => group ??= new UIStructureExtraData(this);

    private protected sealed override FormFieldBase GetGroupNode()
        => GetGroup();

    private protected sealed override Object RawValue {
        get => Value;
        // A non-string value throws InvalidCastException.
        set => Value = (String)value;
    }

    public String Value {
        get => AttributeValueToReference(new PointerInfo(base.RawValue as PdfName))?.ToString();
        set => SetValueCore(value);
    }

    public Boolean IsOn() => GetGroup().OnState() == GetGroup().CurrentState();

    public void SetOn(Boolean value)
    {
        // Skips the write when the state already matches; subclasses can change that test through
        // IsOnUnchanged.
        if (!IsOnUnchanged(value))
            SetAttributeValue(value ? GetGroup().OnState() : PointerInfo.Empty);
    }

    public Boolean IsRequired() => ElementAttributeExtension.GetChoice(GetFieldFlags(), FieldFlags.Required);

    public void SetRequired(Boolean value)
    {
        SetFieldFlags(ElementAttributeExtension.SetChoice(GetFieldFlags(), FieldFlags.Required, value));
    }

    internal PdfArray GetOptionsArray()
    {
        return (PdfArray)GetValue(OptionsKey);
    }

    internal void SetOptionsArray(PdfArray value)
    {
        GetDictionary().SetValue(OptionsKey, value?.Export(false));
    }

    internal PdfObject GetSelectedValue()
    {
        return AttributeValueToReference(GetGroup().OnState());
    }

    internal void SetSelectedValue(PdfObject value)
    {
        SetSelectedValueCore(value);
    }

    private protected virtual Boolean IsOnUnchanged(Boolean value)
    {
        return value == IsOn();
    }

    private PdfObject AttributeValueToReference(PointerInfo value)
    {
        if (value.IsEmpty()) {
            return null;
        }

        PdfArray optionsArray = GetOptionsArray();
        // Without an options array, the name itself is the value.
        if (optionsArray is null) {
            return value.FirstPdfName;
        }

        Int32 index;
        // A value whose text parses as an in-range integer selects a string option: with options
        // (A) and (B), text 1 yields (B), while text 5, or a non-string element, falls back to the
        // name.
        if (Int32.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index) &&
                index >= 0 && index < optionsArray.Count) {
            var element = optionsArray.GetValue(index, OptionDescriptor) as PdfString;
            if (element != null)
                return element;
        }

        return value.FirstPdfName;
    }

    private protected override IEnumerable<PdfDictionaryKey> EnumerateChildren()
    {
        foreach (var pdfDictionaryKey in base.EnumerateChildren())
            yield return pdfDictionaryKey;

        yield return OptionsKey;
    }

    private void CopyFromImpl(PdfButtonField source)
    {
        // The selected value is set before SetOn, which reads the group's on state.
        SetSelectedValue(source.GetSelectedValue());
        SetOn(source.IsOn());
    }

    internal override void CopyFrom(PdfPage source)
    {
        base.CopyFrom(source);

        // Throws InvalidCastException if source is not a button field.
        CopyFromImpl((PdfButtonField)source);
    }
}
