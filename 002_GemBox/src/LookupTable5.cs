/*
 * Holds a variable-size record made of header fields, a sub-header and an array of entry blocks.
 * It can write itself through a BinaryWriter and describe itself as text. Write emits the fields
 * in a fixed order, so any reader depends on that order. The size reported by the overridden size
 * method grows with the entry array.
 */
using System.IO;
using System.Text;
[LayoutAttribute(SizeIsVariable=true)]
internal sealed class LookupTable5:StructureBase
{
    #region Fields of the LookupTable5 class
    private System.Int16 formatVersion;
    private System.Int32 dataLength;
    private System.Int16 baseIndex;
    private System.Int16 entryCount;
    private System.Int16 groupCount;
    private BoundsRecord subHeader;
    private EntryBlock[] entries;
    #endregion
    #region Constructors of the LookupTable5 class
    public LookupTable5 ()
    { }
    #endregion
    #region Properties of the LookupTable5 class
    public System.Int16 FormatVersion()
    {
        return formatVersion;}
    protected void SetFormatVersion(System.Int16 value)
    {
        formatVersion=value;}
    public System.Int16 TypeCode()
    {
        // The type code is fixed at 6 and has no setter, so every written record carries that
        // value.
        return 0x6;}
    public System.Int32 DataLength()
    {
        return dataLength;}
    protected void SetDataLength(System.Int32 value)
    {
        dataLength=value;}
    public System.Int16 BaseIndex()
    {
        return baseIndex;}
    public void SetBaseIndex(System.Int16 value)
    {
        baseIndex=value;}
    public System.Int16 EntryCount()
    {
        return entryCount;}
    public void SetEntryCount(System.Int16 value)
    {
        entryCount=value;}
    public System.Int16 GroupCount()
    {
        return groupCount;}
    public void SetGroupCount(System.Int16 value)
    {
        groupCount=value;}
    public BoundsRecord SubHeader()
    {
        return subHeader;}
    public void SetSubHeader(BoundsRecord value)
    {
        subHeader=value;}
    public EntryBlock[] Entries()
    {
        return entries;}
    public void SetEntries(EntryBlock[] value)
    {
        entries=value;}
    #endregion
    #region Methods of the LookupTable5 class
    public override System.Int32 __n88a7188abeaf9d236c756bd1()
    {
        // 22 fixed bytes plus 12 per entry, so three entries give 58. The six header fields that
        // Write emits first take 14 of those bytes, and a null array counts as no entries.
        return 22+(Entries()!=null?Entries().Length*12:0);}
    public override void Write(BinaryWriter writer)
    {
        writer.Write(FormatVersion());
        writer.Write(TypeCode());
        writer.Write(DataLength());
        writer.Write(BaseIndex());
        // A positive EntryCount wins; otherwise the array length is written, or 0 when there is no
        // array. For example, EntryCount 0 with four entries writes 4. The cast narrows the value
        // to Int16.
        writer.Write((System.Int16)(EntryCount()>0?EntryCount():Entries()!=null?Entries().Length:0));
        writer.Write(GroupCount());
        // The sub-header follows the header fields and precedes the entries, which are written in
        // array order.
        BinaryWriterExtensions.WriteItem<BoundsRecord>(writer,SubHeader());
        if (Entries()!=null)
        {
            foreach(EntryBlock entry in Entries())
                BinaryWriterExtensions.WriteItem<EntryBlock>(writer,entry);}}
    public override void Describe(StringBuilder builder)
    {
        base.Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898319616)+FormatVersion());
        builder.AppendLine(ResourceStrings.ResolveString(1898319661)+TypeCode());
        builder.AppendLine(ResourceStrings.ResolveString(1898319705)+DataLength());
        builder.AppendLine(ResourceStrings.ResolveString(1898319686)+BaseIndex());
        // Shows the stored EntryCount, which can differ from the count Write emits; the entry
        // total printed below comes from the array.
        builder.AppendLine(ResourceStrings.ResolveString(1898319730)+EntryCount());
        builder.AppendLine(ResourceStrings.ResolveString(1898319773)+GroupCount());
        builder.AppendLine(ResourceStrings.ResolveString(1898319758)).Append(SubHeader().Describe());
        builder.AppendLine(ResourceStrings.ResolveString(1898319793)+(Entries()!=null?Entries().Length:0)+ResourceStrings.ResolveString(1898319783));
        if (Entries()!=null)
        {
            foreach(EntryBlock entry in Entries())
                entry.Describe(builder);}}
    #endregion
}
