/*
 * Serialises the item group reached through the package into a string. Serialize runs Save on a
 * one-off instance, and ShouldWrite turns writing off when that group is empty.
 */
using System;

internal sealed class StateSerializer : ImagePartWriter
{
    private StateSerializer(WorkbookWriter formattingRule)
        : base(formattingRule)
    {
        // Empty
    }

    public static string Serialize(WorkbookWriter formattingRule)
    {
        return new StateSerializer(formattingRule).Save();
    }

    /// <summary>
    /// Walks the package chain on each call, so every method below re-reads the group this way.
    /// </summary>
    private ItemGroup GetItemGroup()
    {
        return GetPackage().cuui().afez().chxp();
    }


    protected override bool ShouldWrite() => !GetItemGroup().IsEmpty();
    protected override UniqueItemSet GetParts() => null;
    protected override string GetBaseName() => FunctionDescriptors.FunctionEntry26.bpbm();
    protected override string GetValueName() => FunctionDescriptors.FunctionEntry26.bpbc();


    protected override void WriteChildren(XmlWriter2 writer)
    {
        WriteGroup(writer);
    }


    /// <summary>
    /// Writes a count attribute equal to the number of items, then each item, then the group name.
    /// Each bnna call here is matched by a bnnb call, so item and pair output falls between this
    /// method's bnna and bnnb.
    /// </summary>
    private void WriteGroup(XmlWriter2 writer)
    {
        writer.bnna(FunctionDescriptors.FunctionEntry26.bpbh());
        writer.bnnf<string>(StringTable.GetLabel(-535794864), FunctionDescriptors.FunctionEntry26.bpbd());

        writer.bnnf<int>(StringTable.GetLabel(-535581122), GetItemGroup().GetItems().Count);
        foreach (FilterItem x in GetItemGroup().GetItems())
            WriteItem(writer, x);

        writer.bnni(GetItemGroup().GetName());
        writer.bnnb();
    }

    /// <summary>
    /// Writes one entry per FilterItem with its sfb() value, followed by every NamePair from sfd();
    /// WritePair writes each pair's key and value as attributes.
    /// </summary>
    private void WriteItem(XmlWriter2 writer, FilterItem x)
    {
        writer.bnna(StringTable.GetLabel(-535622568));
        writer.bnnf<string>(StringTable.GetLabel(-535599838), x.sfb());
        foreach (NamePair t in x.sfd())
            WritePair(writer, t);

        writer.bnnb();
    }

    private void WritePair(XmlWriter2 writer, NamePair x)
    {
        writer.bnna(StringTable.GetLabel(-535599846));
        writer.bnnf<string>(StringTable.GetLabel(-535599870), x.GetKey());
        writer.bnnf<string>(StringTable.GetLabel(-535599838), x.GetValue());
        writer.bnnb();
    }
}
