/// <summary>
/// Geometry entries addressed by 16-bit offsets relative to a base position.
/// </summary>
internal sealed class ItemOffsetTable
{
	private readonly ShapeGeometry2[] items;

	public ItemOffsetTable(BigEndianReader reader, ushort count, long baseOffset)
	{
		items = new ShapeGeometry2[count];
		ushort[] offsets = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			offsets[i] = reader.ReadUInt16Value();
		}
		long position = reader.GetStream().Position;
		for (int i = 0; i < count; i++)
		{
			// Offset zero marks an empty slot, which stays null.
			if (offsets[i] != 0)
			{
				GetItems()[i] = ShapeGeometry2.Read(reader, baseOffset + offsets[i]);
			}
		}
		// Restores the position right after the offset list, so reading continues after the table.
		reader.GetStream().Position = position;
	}

	public ShapeGeometry2[] GetItems()
	{
		return items;
	}
}
