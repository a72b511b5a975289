/*
 * Holds three unrelated internal types. DataRecord is an EMF record whose payload is never parsed:
 * reading it keeps only its type and size, and visiting it skips it. LayoutContext is a layout
 * container that owns a block sink, render options, a document source, a progress callback and a
 * lock flag. PreservedFormField stores the properties of a form field kept as an inline element
 * and copies them when the element is cloned into a document.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Document;

#nullable disable

internal sealed class DataRecord : EmfRecord {
    private DataRecord(EmfRecordType type, uint size) : base(type, size) {
    }

    protected DataRecord(DataRecord other) : base(other) {
    }

    [SpecialName]
    protected override Type ResolveType() {
        return typeof(DataRecord);
    }

    /// <summary>
    /// The stream is not read here, so the record carries only its type and size.
    /// </summary>
    public static DataRecord Read(Stream stream, EmfRecordType type, uint size) {
        return new DataRecord(type, size);
    }

    public override void Accept(EmfRecordVisitor visitor) {
        // No visitor callback runs for this record; the visitor's target is told to skip it, so
        // its contents are never interpreted.
        visitor.Target().Skip();
    }

    public override string ToString() {
        // A space goes before the closing brace only when AppendDetails reports that it wrote
        // something.
        StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865246870));
        builder.Append(ResourceStrings.GetString(-1865244562));
        if (AppendDetails(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendDetails(StringBuilder builder) {
        return base.AppendDetails(builder);
    }

    public static bool operator !=(DataRecord left, DataRecord right) {
        return !(left == right);
    }

    public static bool operator ==(DataRecord left, DataRecord right) {
        // The same reference, including two nulls, gives true; a null left with a non-null right
        // gives false; any other pair is decided by Equals.
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public override bool Equals(object other) {
        return Equals(other as DataRecord);
    }

    /// <summary>
    /// This routes through the object overload, whose "as" cast turns a non-DataRecord argument
    /// into null before Equals(DataRecord) runs.
    /// </summary>
    public sealed override bool Equals(EmfRecord other) {
        return Equals((object)other);
    }

    public bool Equals(DataRecord other) {
        // No DataRecord fields are compared; apart from reference identity, the base equality
        // decides.
        return (object)this == (object)other || base.Equals(other);
    }

    public override EmfRecord CreateCopy() {
        return new DataRecord(this);
    }
}

internal sealed class LayoutContext : LayoutBase, ILayoutHost {
    private BlockSink items;
    private RenderOptions4 state;
    private DocumentSource2 source;
    private Action<double> progressCallback;
    private bool locked;

    public LayoutContext(DocumentSource2 source) {
        // The sink is given this context as its owner, so it exists before the state and size are
        // set.
        items = new BlockSink(this);
        SetState(new RenderOptions4());
        SetSize(SizeD.Zero);
        this.source = source;
    }

    [SpecialName]
    public BlockSink Items() {
        return items;
    }

    public RenderOptions4 GetState() {
        return state;
    }

    public void SetState(RenderOptions4 value) {
        state = value;
    }

    [SpecialName]
    public DocumentSource2 Source() {
        return source;
    }

    public Action<double> GetProgressCallback() {
        return progressCallback;
    }

    public void SetProgressCallback(Action<double> value) {
        progressCallback = value;
    }

    public bool IsSingleSelectionBlock() {
        // The owner is reached through "?.", so a missing owner yields false. Otherwise this is
        // true only when the current item is a LayoutItem2 with block style and the sink holds
        // exactly one item, a BorderGeometry.
        return GetOwner()?.GetCurrentItem() is LayoutItem2 item && item.EnsureStyle().IsBlock() && Items().Count == 1 && Items().FirstItem is BorderGeometry;
    }

    public bool IsLocked() {
        return locked;
    }

    /// <summary>
    /// The flag is only stored here; nothing in this class reads it.
    /// </summary>
    public void SetLocked(bool value) {
        locked = value;
    }

    public override AnchorEntry CreateRenderer() {
        return new AnchorGroupItem(this);
    }
}

internal sealed class PreservedFormField : PreservedInline {
    private FieldCharType anchor;
    private bool hidden;
    private bool readOnly;
    private FormFieldData formField;
    private string fieldName;
    private CharacterFormat charFormat;
    private bool isChecked;

    internal PreservedFormField(DocumentModel document) : base(document) {
    }

    public FieldCharType Anchor() {
        return anchor;
    }

    public void SetAnchor(FieldCharType value) {
        anchor = value;
    }

    public bool IsHidden() {
        return hidden;
    }

    public void SetHidden(bool value) {
        hidden = value;
    }

    public bool IsReadOnly() {
        return readOnly;
    }

    public void SetReadOnly(bool value) {
        readOnly = value;
    }

    public FormFieldData FormField() {
        return formField;
    }

    public void SetFormField(FormFieldData value) {
        formField = value;
    }

    public string FieldName() {
        return fieldName;
    }

    public void SetFieldName(string value) {
        fieldName = value;
    }

    public CharacterFormat CharFormat() {
        return charFormat;
    }

    public void SetCharFormat(CharacterFormat value) {
        charFormat = value;
    }

    public bool IsChecked() {
        return isChecked;
    }

    public void SetChecked(bool value) {
        isChecked = value;
    }

    internal override Element CloneElement(DocumentModel document) {
        PreservedFormField copy = new PreservedFormField(document);
        copy.SetAnchor(Anchor());
        copy.SetHidden(IsHidden());
        copy.SetReadOnly(IsReadOnly());
        copy.SetFormField(FormField());
        copy.SetFieldName(FieldName());
        // The character format is copied with Clone(true), and null stays null. The FormFieldData
        // reference is assigned as is, so the copy and the original share that object.
        copy.SetCharFormat(CharFormat()?.Clone(true));
        copy.SetChecked(IsChecked());
        return copy;
    }

    public override string ToString() {
        // The anchor's value is appended after a resource-string prefix.
        return ResourceStrings.GetString(-1864992982) + Anchor();
    }
}
