internal sealed partial class FormFieldBinder : FormObjectBase {
    internal FormFieldBinder(FdfDocument document, System.IO.Stream stream) : base(document, stream) {
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor DictionaryField = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715964), PdfObjectType2.Dictionary, 541, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor OptionalArrayField = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715563), PdfObjectType2.Array, 542, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor ArrayField = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715627), PdfObjectType2.Array, 544, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor StringField = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222163), PdfObjectType2.String, 544, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor VariousField = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222633), PdfObjectType2.Various, 544, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly RequirementWrapper DictionaryDescriptor = new RequirementWrapper(PdfObjectType2.Dictionary, 440, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
    /// <summary>
    /// Wraps the inherited bmed stream in a RegexStreamSource and runs bkza on it. It then follows
    /// bkyz().ccpd().czfb and passes the result of that call to nqt.
    /// </summary>
    public override void __n529a42875f30b1edbd9ce72a() {
        RegexStreamSource source = new RegexStreamSource(bmed);
        source.bkza();
        nqt(source.bkyz().ccpd().czfb.__na905bfa900512629f4f21e9f());
    }
    private static void ApplyFieldValue(FormFieldBase field, Operand value) {
        string text;
        // The field's control kind decides how the operand is read; kinds without a case below
        // return without touching the field.
        ControlKind kind = field.GetFieldReference();
        switch (kind) {
        default:
            return;
        case ControlKind.CheckBox:
        case ControlKind.RadioButton:
            // The operand must be a ByteSequence or null, or the cast throws InvalidCastException;
            // a null operand gives null text. Text equal to the resource string below is stored as
            // null rather than as text.
            text = ((ByteSequence)value)?.ToString();
            ((ButtonField)field).ValueText = text != ResourceStrings.GetString(-1864715938) ? text : null;
            return;
        case ControlKind.Text:
            ((TextControl)field).csfy(((ByteSequence)value)?.ToString());
            return;
        case ControlKind.ListBox:
            // A list box accepts one string or an array of strings, and every array item must be a
            // ByteSequence or the cast in the selector throws. A null operand, or any other
            // operand type, reaches the final SetValue(null).
            ByteSequence selected = value as ByteSequence;
            if (selected != null) {
                ((ListBoxControl)field).SetValue(selected.ToString());
                return;
            }
            PdfArray selection = value as PdfArray;
            if (selection != null) {
                ((ListBoxControl)field).SetValue(System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<Operand, string>((System.Collections.Generic.IEnumerable<Operand>)selection, item => ((ByteSequence)item).ToString())));
                return;
            }
            ((ListBoxControl)field).SetValue(null);
            return;
        case ControlKind.Dropdown:
            ((DropdownControl)field).bpnf(((ByteSequence)value)?.ToString());
            return;
        }
    }
}
