/*
 * Keeps a list of Element4 items that are stored in fixed-size chunks of a sector chain. The
 * collection is either created empty or filled by parsing every block of a chain opened on the
 * stream. Both constructors take the chunk size from context.rej(), and the same size is used when
 * counting sectors. Items can be renumbered to close gaps left by null entries, then written back
 * to a chain.
 */
using System;
using System.Collections.Generic;

internal sealed class FragmentList : ItemCollectionBase {
    private SectorPosition sectorPosition;

    public FragmentList(PageContext context) : base(context) {
        sectorPosition = context.rej();
    }

    public FragmentList(PageContext context, DocumentStream2 stream) : base(context, ReadItems(new SectorChain((RootStorage)stream, context.rdp()).GetEnumerator(), context.rej())) {
        sectorPosition = context.rej();
    }

    private static List<Element4> ReadItems(IEnumerator<Block> blocks, SectorPosition position) {
        List<Element4> list = new List<Element4>();
        while (blocks.MoveNext()) {
            Block current = blocks.Current;
            byte[] array;
            // The block's own array is reused only when its length already equals the chunk size.
            // Otherwise a zeroed buffer of that size is filled with at most that many bytes, so a
            // short block leaves zeros at the end.
            if (current.agvl() && current.agvk() == 0 && current.agvj().Length == position.GetOffset()) {
                array = current.agvj();
            } else {
                array = new byte[position.GetOffset()];
                int count = array.Length;
                if (current.aguu() < position.GetOffset()) {
                    count = current.aguu();
                }
                current.agvd(array, 0, count);
            }
            RecordParser.ParseRecords(array, list);
        }
        return list;
    }

    public override int __n6aab08d3734c1abcec36b63d() {
        // Each item takes 128 bytes, and the result is rounded up: 10 items at a chunk size of 512
        // need 1280 bytes, which is 2.5 chunks, so the method returns 3.
        int size = beog.Count * 128;
        return (int)Math.Ceiling((double)size / (double)sectorPosition.GetOffset());
    }

    /// <summary>
    /// Null slots are skipped, so the remaining items get consecutive indices starting at 0. The
    /// second pass runs only after every item has its new index.
    /// </summary>
    public void RenumberItems() {
        List<Element4> list = new List<Element4>();
        int index = 0;
        foreach (Element4 item in beog) {
            if (item != null) {
                item.baul(index++);
                list.Add(item);
            }
        }
        foreach (Element4 item2 in list) {
            item2.__n47c1f40c137221c8f586525d();
        }
    }

    public void WriteItems(SectorChain chain) {
        System.IO.Stream stream = chain.OpenWriteStream();
        foreach (Element4 item in beog) {
            if (item != null) {
                item.batx(stream);
            }
        }
        // The stream is closed before the start sector is read back from the chain. The stored
        // start sector is updated only when it differs.
        stream.Close();
        if (__n8a5ef87c60c28d969199ce41() != chain.GetStartSector()) {
            __n71321b9972b8701035b1145c(chain.GetStartSector());
        }
    }
}
