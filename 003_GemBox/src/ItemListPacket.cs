/*
 * Binary packet that holds a header followed by a counted list of DefaultStyleSet items. The base
 * class is given fixed constraints on the type and size fields. Reading and writing use the same
 * order (a 16-bit item count, then the header, then each item). Create builds an empty packet with
 * those fixed values, and Clone copies the fields and duplicates the header and every item.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemListPacket : PacketBase<ItemListPacket>
{
	/// <summary>
	/// Expected value of the type field (15), which is checked by the base class and written by
	/// Create.
	/// </summary>
	private static readonly Constraint<ushort>.EqualsConstraint typeConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 15);

	/// <summary>
	/// Expected value of the size field (2), handled like the type constraint.
	/// </summary>
	private static readonly Constraint<uint>.EqualsConstraint sizeConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535362227), 2u);

	private PacketHeader header;

	private IList<DefaultStyleSet> items;

	public ItemListPacket()
		: base(typeConstraint, sizeConstraint)
	{
	}

	public PacketHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(PacketHeader value)
	{
		header = value;
	}

	public IList<DefaultStyleSet> GetItems()
	{
		return items;
	}

	public void SetItems(IList<DefaultStyleSet> value)
	{
		items = value;
	}

	protected override void __nb82ca27ffcec3a43f69eee99(Reader reader)
	{
		// The count comes before the header in the stream, so it is read first and used afterward
		// to read exactly that many items.
		ushort count = reader.ReadUInt16();
		SetHeader(ChunkBase<PacketHeader>.aikz(reader));
		SetItems(Enumerable.Range(0, count).Select(index => ChunkBase<DefaultStyleSet>.aikz(reader)).ToList());
	}

	protected override void WriteBody(BinaryStringWriter writer)
	{
		// The count is cast to ushort, so lists longer than 65535 items wrap around.
		writer.Write((ushort)GetItems().Count);
		GetHeader().__ncfdf608a563e7b8aeab9fb55(writer);
		foreach (DefaultStyleSet item in GetItems())
		{
			item.WriteTo(writer);
		}
	}

	public static ItemListPacket Create()
	{
		ItemListPacket packet = new ItemListPacket();
		packet.__ndccf301c81e3155bfbf81659(typeConstraint.GetValue());
		packet.__nf6f16cca7407e502e28fede7(sizeConstraint.GetValue());
		// A new packet starts with an empty item list and the header from PacketHeader.xsm().
		packet.SetItems(new List<DefaultStyleSet>());
		packet.SetHeader(PacketHeader.xsm());
		return packet;
	}

	public override ItemListPacket Clone()
	{
		ItemListPacket packet = new ItemListPacket();
		packet.__ndccf301c81e3155bfbf81659(__na48369a01a62622a60d906ce());
		packet.__nf6f16cca7407e502e28fede7(__nd7d57639a29264d22e2aadb4());
		// Items and header are cloned, so changing the copy leaves this packet untouched.
		packet.SetItems(GetItems().Select(item => item.Clone()).ToList());
		packet.SetHeader(GetHeader().__n4513f58eb9234026506de239());
		return packet;
	}
}
