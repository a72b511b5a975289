/*
 * Stores stream contents under a fixed class id. On the first write, a reader is created, stamped
 * with that id and attached to nbq and nbp. The input bytes are then written to a named entry and
 * also kept as read-only contents.
 */
using System;
using System.IO;

internal sealed partial class ClsidStorage : StreamItemBase
{
	private readonly Guid classId;

	private StreamProfileReader reader;

	public ClsidStorage(Guid id)
	{
		classId = id;
		nbp = new had();
		nbq = new ddh();
	}

	protected override StreamProfileReader Storage
	{
		get
		{
			return reader;
		}
	}

	private void CreateReader()
	{
		reader = new StreamProfileReader();
		reader.atga().alox(classId);
		nbq.anju(reader);
		nbp.blrn(reader);
	}

	protected override StreamItemBase CreateInstance()
	{
		// The copy gets the same class id but no reader; its reader is created on its first write.
		return new ClsidStorage(classId);
	}

	public override void __nfd90f5ffaac86376a84f418a(MemoryStream input, string operationName)
	{
		ArgumentGuard.ThrowIfNull(input, StringTable.GetLabel(-535606754));
		base.__nfd90f5ffaac86376a84f418a(input, operationName);
		// CreateReader runs only once per instance. Later writes reuse the reader and find the
		// existing entry.
		if (reader == null)
			CreateReader();
		if (!reader.atga().aaty(StringTable.GetLabel(-535489213), out frj entry))
			entry = reader.atga().aatw(StringTable.GetLabel(-535489213));
		byte[] array = StreamCopier.abqp(input);
		entry.bcty(array);
		SetContents(new MemoryStream(array, false));
	}
}
