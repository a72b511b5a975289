/*
 * A stream-type storage item whose LoadStreams reads its Stream through a StorageStream2 and
 * passes the results of btkg and btkh to sjf and sjh.
 */
using System.IO;

internal sealed class StorageStream : StorageItem
{
	internal StorageStream(string name, Stream stream, DocumentContext2 header) : base(name, header)
	{
		this.stream = stream;
		this.sir(StorageType.STGTY_STREAM);
	}

	internal override void LoadStreams()
	{
		StorageStream2 storageStream = null;
		// Streams shorter than the style sheet's mut value get the font-table configuration;
		// longer ones get the numbering configuration.
		if (this.stream.Length < (long)((ulong)this.arxx().GetStyleSheet().mut()))
		{
			storageStream = new StorageStream2(this.stream, this.arxx().GetFontTable(), this.arxx().GetStyleSheet().mum(), this.arxx().GetRelationships().cbyq());
		}
		else
		{
			storageStream = new StorageStream2(this.stream, this.arxx().GetNumbering(), this.arxx().GetStyleSheet().mui(), this.arxx().GetStringPool());
		}
		storageStream.btkj();
		this.sjf(storageStream.btkg());
		this.sjh(storageStream.btkh());
	}

	private Stream stream;
}
