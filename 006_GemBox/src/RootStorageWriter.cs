/*
 * Root storage directory entry, typed STGTY_ROOT. Finish builds a StorageStream2 from the table
 * data plus arxx()'s numbering, style sheet and string pool. It then runs btkj and stores btkg and
 * btkh through sjf and sjh.
 */
using System.Text;
using GemBox.Document;


internal sealed class RootStorageWriter : StorageDirectory
{
	private TableWriter data = new TableWriter();

	internal RootStorageWriter(DocumentContext2 pathName)
		: base(ResourceStrings.GetString(-1865239248), pathName)
	{
		sir(StorageType.STGTY_ROOT);
		sik(0u);
	}

	internal TableWriter GetData()
	{
		return data;
	}

	internal override void Finish()
	{
		StorageStream2 stream = new StorageStream2(data.GetStream(), arxx().GetNumbering(), arxx().GetStyleSheet().mui(), arxx().GetStringPool());
		stream.btkj();
		sjf(stream.btkg());
		sjh(stream.btkh());
	}
}
