/// <summary>
/// Pairs a name and value provider, passed to the base node, with a stored dictionary and versioned
/// name; the versioned name serves as the node's operand and supplies the parent reference through
/// its name.
/// </summary>
internal sealed class SchemaLink : global::NamedNode
{
    private readonly global::PdfDictionary element;

    private readonly global::VersionedName table;

    internal SchemaLink(string name, global::VersionedName table, global::PdfDictionary element, global::PdfValue provider) : base(name, provider)
    {
        this.element = element;
        this.table = table;
    }

    internal global::VersionedName GetParentTable() => this.table;

    public global::PdfDictionary GetLinkTarget() => this.element;

    public global::BinarySequence GetParentRef() => this.GetParentTable().GetName();

    [global::System.Runtime.CompilerServices.SpecialName]
    private protected override global::OperandBase GetOperandCore() => this.GetParentTable();
}
