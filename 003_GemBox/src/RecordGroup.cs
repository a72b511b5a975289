/*
 * Flattens the records of each ColumnDefinition in the given list into one list. Each definition
 * that has records gets a block of slots from a SectorWriter and stores the allocated index; one
 * with no records gets -2. The record count goes to the DefaultMessage, and WriteTo writes the
 * records in collection order.
 */
using System.Collections;

internal sealed class RecordGroup : IStreamWriter, IIndexed3
{
    private SectorWriter registry;
    private IList records;
    private int size;
    private DefaultMessage message;

    public RecordGroup(SectorPosition itemType, IList list, DefaultMessage script)
    {
        registry = new SectorWriter(itemType);
        records = new ArrayList();
        message = script;
        var enumerator = list.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Items are cast to ColumnDefinition, so an item of any other type throws.
            var tor = (ColumnDefinition)enumerator.Current;
            var objs = tor.GetRecords();
            if (objs.Length != 0)
            {
                tor.SetIndex(registry.Allocate(objs.Length));
                for (var j = 0; j < objs.Length; j++)
                {
                    records.Add(objs[j]);
                }
            }
            else
            {
                tor.SetIndex(-2);
            }
        }
        // Complete runs only after every allocation has been made.
        registry.Complete();
        message.SetRecordCount(records.Count);
        size = RecordSizeCalculator.Calculate(itemType, records);
    }

    public int GetBlockCount()
    {
        // Rounds the size up to whole 16-unit blocks. For example, a size of 33 gives 3.
        return (size + 15) / 16;
    }

    public SectorWriter GetRegistry()
    {
        return registry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetIndex()
    {
        // GetIndex returns the size computed at construction. SetIndex leaves that size alone and
        // passes the value to the message as its position.
        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int i)
    {
        message.SetPosition(i);
    }

    public void WriteTo(System.IO.Stream stream)
    {
        var iterator = records.GetEnumerator();
        while (iterator.MoveNext())
        {
            ((IStreamWriter)iterator.Current).WriteTo(stream);
        }
    }
}
