/*
 * Record with id 359 that holds a list of strings, stored as a uint count followed by each string.
 */
using System.Collections.Generic;

internal sealed class StringListRecord : RecordBase4
{
    private IList<string> items = new List<string>();

    public StringListRecord(BinaryRecordReader reader)
    {
        // The count comes first and fixes how many strings bmzo reads; a count of zero gives an
        // empty list.
        uint count = reader.bmzj();
        for (int i = 0; i < count; i++)
        {
            GetItems().Add(reader.bmzo());
        }
    }

    public StringListRecord()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 359;
    }

    public IList<string> GetItems()
    {
        return items;
    }

    public void SetItems(IList<string> value)
    {
        items = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        // The count is taken from the list at write time, so a list replaced through SetItems
        // changes what is written.
        writer.Write((uint)this.GetItems().Count);
        foreach (string item in this.GetItems())
        {
            writer.WriteString(item);
        }
    }
}
