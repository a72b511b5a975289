/*
 * Holds the settings of one form field in a document as plain fields behind get and set methods,
 * and can copy itself into another document. CloneElement builds a new instance for the target
 * document and copies every setting through those same methods, so the order of the calls does not
 * matter.
 */
using GemBox.Document;

/// <summary>
/// Represents a form field element.
/// </summary>
internal sealed class FormFieldInline : PreservedInline
{
    private FormFieldKind fieldKind;
    private bool isChecked;
    private bool isEnabled;
    private FormFieldData formFieldData;
    private string fieldName;
    private CharacterFormat charFormat;
    private bool isRequired;

    /// <summary>
    /// Every setting starts at its default: the kind is the enum's default value, the flags are
    /// false and the references are null.
    /// </summary>
    internal FormFieldInline(DocumentModel document)
        : base(document)
    {
    }

    public FormFieldKind GetFieldKind()
    {
        return fieldKind;
    }

    public void SetFieldKind(FormFieldKind value)
    {
        fieldKind = value;
    }

    public bool IsChecked()
    {
        return isChecked;
    }

    public void SetChecked(bool value)
    {
        isChecked = value;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public FormFieldData GetFormFieldData()
    {
        return formFieldData;
    }

    public void SetFormFieldData(FormFieldData value)
    {
        formFieldData = value;
    }

    public string GetFieldName()
    {
        return fieldName;
    }

    public void SetFieldName(string value)
    {
        fieldName = value;
    }

    public CharacterFormat GetCharacterFormat()
    {
        return charFormat;
    }

    public void SetCharacterFormat(CharacterFormat value)
    {
        charFormat = value;
    }

    public bool IsRequired()
    {
        return isRequired;
    }

    public void SetRequired(bool value)
    {
        isRequired = value;
    }

    internal override Element CloneElement(DocumentModel document)
    {
        var newElement = new FormFieldInline(document);
        newElement.SetFieldKind(GetFieldKind());
        newElement.SetChecked(IsChecked());
        newElement.SetEnabled(IsEnabled());
        // Unlike the character format, the data object is passed on as it is returned, with no
        // Clone call.
        newElement.SetFormFieldData(GetFormFieldData());
        newElement.SetFieldName(GetFieldName());
        // The ?. operator keeps a null format null instead of throwing, and a non-null format goes
        // through Clone(true) rather than being handed over directly.
        newElement.SetCharacterFormat(GetCharacterFormat()?.Clone(true));
        newElement.SetRequired(IsRequired());
        return newElement;
    }

    public override string ToString()
    {
        // Puts a looked-up text prefix before the kind, which is formatted as its enum member
        // name.
        return $"{StringLookup.bglk(-387407073)}{GetFieldKind()}";
    }
}
