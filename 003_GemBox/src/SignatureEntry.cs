/*
 * Record holding an optional owner header followed by one inner item, whose kind is chosen by a
 * 16-bit type code when reading.
 */
using System.IO;

internal sealed class SignatureEntry : ChunkBase<SignatureEntry>
{
	private RecordHeader owner;
	private RecordItem inner;

	public SignatureEntry()
	{
	}

	public RecordHeader Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public RecordItem GetInner()
	{
		return inner;
	}

	public void SetInner(RecordItem it)
	{
		inner = it;
	}

	public override void Read(Reader input)
	{
		Owner = KeyedRecord<RecordHeader>.TryRead(input);
		ushort typeCode;
		RecordItem note;
		typeCode = input.ReadUInt16();

		// Only codes 47, 51, 13 and 14 are accepted. Any other code throws InvalidDataException.
		switch (typeCode)
		{
			case 47:
				note = ChunkBase<RecordEntry>.Create(input);
				break;
			case 51:
				note = ChunkBase<TextItem>.Create(input);
				break;
			case 13:
				note = ChunkBase<DataRecord>.Create(input);
				break;
			case 14:
				note = ChunkBase<NameRecord2>.Create(input);
				break;
			default:
				throw new InvalidDataException();
		}

		SetInner(note);
	}

	public override void Accept(BinaryStringWriter output)
	{
		// The owner is written only when present, and the inner item always follows.
		this.Owner?.WriteTo(output);
		((RecordBase2)(object)GetInner()).WriteTo(output);
	}

	public override SignatureEntry Clone()
	{
		// Shallow copy: the clone shares the same owner and inner objects.
		var c = new SignatureEntry { Owner = Owner };
		c.SetInner(GetInner());
		return c;
	}
}
