/// <summary>
/// Record holding a label and a description, written as the label, a separator value, then the
/// description. RecordTypeValidator, which expects 6, is given to the base. CreateEmpty and Clone
/// set the record type themselves.
/// </summary>
internal sealed class StyleSettings : RecordBase<StyleSettings> {
    private string label;
    private string description;
    public StyleSettings() : base(RecordTypeValidator) {
    }
    private static readonly Validator<ushort>.EqualityValidator RecordTypeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 6);
    private static readonly Validator<ushort>.EqualityValidator SeparatorValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864748925), 61);
    private static readonly Validator<uint>.LessThanOrEqualValidator LengthValidator = new Validator<uint>.LessThanOrEqualValidator(ResourceStrings.GetString(-1864747228), 260u);
    public string GetLabel() {
        return label;
    }
    public void SetLabel(string value) {
        label = value;
    }
    public string GetDescription() {
        return description;
    }
    public void SetDescription(string value) {
        description = value;
    }
    protected override void WriteContent(PaddedStringWriter writer) {
        // Both strings are written with the same padding arguments. The separator between them is
        // SeparatorValidator's value, 61 as constructed.
        writer.WritePaddedString(GetLabel(), null, true, false, 1);
        writer.Write(SeparatorValidator.GetValue());
        writer.WritePaddedString(GetDescription(), null, true, false, 1);
    }
    /// <summary>
    /// Starts from empty strings rather than null, with the validator's record type of 6.
    /// </summary>
    public static StyleSettings CreateEmpty() {
        StyleSettings settings = new StyleSettings();
        settings.SetRecordType(RecordTypeValidator.GetValue());
        settings.SetLabel(string.Empty);
        settings.SetDescription(string.Empty);
        return settings;
    }
    /// <summary>
    /// Copies the record type and both string references. Strings are immutable, so a later
    /// SetLabel on either record does not affect the other.
    /// </summary>
    public override StyleSettings Clone() {
        StyleSettings settings = new StyleSettings();
        settings.SetRecordType(GetRecordType());
        settings.SetLabel(GetLabel());
        settings.SetDescription(GetDescription());
        return settings;
    }
}
