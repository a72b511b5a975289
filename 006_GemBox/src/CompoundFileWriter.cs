/*
 * Serializes a storage tree to a stream in a fixed order. It builds the tree, processes and emits
 * items sorted by their sij() key, and pads the emitted entries. It then runs the allocator,
 * copies its results and figures from abcf() and abce() into the abcd() header, and writes the
 * header and then the body. GetDocument exposes the root so it can be filled before Write.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class CompoundFileWriter
{
	private bee storage;

	public CompoundFileWriter()
	{
		storage = new bee();
	}

	public StorageDirectory GetDocument()
	{
		return storage.abcj();
	}

	public void Write(Stream stream)
	{
		storage.abcj().BuildTree();
		List<StorageItem> list = storage.abcj().GetAllItems();
		list.Sort((StorageItem x, StorageItem y) => x.sij().CompareTo(y.sij()));
		foreach (StorageItem item in list)
		{
			// Items whose key is zero are skipped here; the root gets the same call afterwards.
			if (item.sij() != 0)
			{
				item.__n00ae993f066bbbf76443f5db();
			}
		}
		storage.abcj().__n00ae993f066bbbf76443f5db();
		foreach (StorageItem item2 in list)
		{
			item2.arxz();
		}
		uint entriesPerSector = storage.abcd().mui() / 128u;
		// E.g. a mui() of 512 gives 4 entries per block; 6 items need 4 - 6 % 4 = 2 padding
		// entries.
		uint paddingCount = entriesPerSector - (uint)list.Count % entriesPerSector;
		InvalidFieldDescriptor padding = new InvalidFieldDescriptor(storage);
		for (int i = 0; (long)i < (long)(ulong)paddingCount; i++)
		{
			padding.arxz();
		}
		hwx allocator = new hwx(storage.abch().axbj(), storage.abce(), storage.abcd().mui(), storage.abcg());
		allocator.btkj();
		storage.abcd().mus(allocator.btkg());
		if (storage.abcd().mui() == 4096)
		{
			storage.abcd().muo(allocator.btki());
		}
		storage.abcf().__ndc4718105951f2d85705ece8();
		storage.abcd().muw(storage.abcf().bacg());
		storage.abcd().muy(storage.abcf().bach());
		storage.abce().__ndc4718105951f2d85705ece8();
		storage.abcd().mvc(storage.abce().cfes());
		storage.abcd().muq(storage.abce().cfer());
		storage.abcd().mva(storage.abce().cfet());
		storage.abcd().chox();
		// Every header field above must be set before the header goes to the stream, ahead of the
		// body.
		storage.abcd().choy(stream);
		storage.abcg().axbq(stream);
	}
}
