/*
 * Changes a position by a signed offset that is looked up for a pair of ushort keys. Subclasses
 * supply the lookup, and the gfa header decides how the offset is applied.
 */
using System.Runtime.Versioning;

#nullable enable

internal abstract class OffsetApplier
{
	private readonly gfa format;

	public OffsetApplier(gfa format)
	{
		this.format = format;
	}

	public static OffsetApplier? Create(ByteReader reader)
	{
		// The two leading ushort fields are read only to move the reader forward; a header whose
		// bgfz is nonzero gives null.
		reader.ReadUInt16();
		reader.ReadUInt16();
		gfa header = gfa.bgga(reader);
		if (header.bgfz() == 0)
		{
			return dbx.amxg(reader, in header);
		}
		return null;
	}

	public bool TryApplyOffset(ushort first, ushort second, ref System.Numerics.Vector2 position)
	{
		short offset;
		if (TryReadOffset(first, second, out offset))
		{
			// bgfv chooses X rather than Y, and bgfy chooses to replace the coordinate rather than
			// add to it.
			if (format.bgfv())
			{
				if (format.bgfy())
				{
					position.X = offset;
				}
				else
				{
					position.X += (float)(int)offset;
				}
			}
			else if (format.bgfy())
			{
				position.Y = offset;
			}
			else
			{
				position.Y += (float)(int)offset;
			}
			return true;
		}
		return false;
	}

	protected abstract bool TryReadOffset(ushort first, ushort second, out short offset);
}
