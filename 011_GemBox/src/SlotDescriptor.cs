/// <summary>
/// Sealed XmlNodeWriter subclass that supplies its element name, namespace, indexed label and
/// footer as strings looked up from StringTable by fixed keys, with the owner and level passed
/// straight to the base constructor.
/// </summary>
internal sealed class SlotDescriptor : XmlNodeWriter {
    public SlotDescriptor(XmlNodeOwner owner, int level) : base(owner, level) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string XmlElementName() {
        return StringTable.GetString(-1060852668);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string XmlNamespace() {
        return StringTable.GetString(-1060848516);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string IndexedLabel() {
        // Unlike the other overrides, the label is not fixed: the GetLevel() result is appended as
        // text after the table string.
        return StringTable.GetString(-1060848248) + GetLevel().ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Footer() {
        return StringTable.GetString(-1060848253);
    }
}
