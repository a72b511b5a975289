/*
 * A font table that carries only a tag. It reports that it should not be emitted and that it has a
 * fixed value. Reading its data, building it and subsetting glyphs each throw
 * NotSupportedException, so this table can be identified by its tag but never read, built or
 * subset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FixedValueSource : FontTable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint tag;

	internal FixedValueSource(uint index)
	{
		this.tag = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override uint GetTag()
	{
		return this.tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool ShouldEmit()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool HasFixedValue()
	{
		return true;
	}

	internal override void WriteData(FieldReader reader, uint id)
	{
		throw new NotSupportedException();
	}

	internal override uint BuildTable(PackedWriter writer, out uint? gen)
	{
		throw new NotSupportedException();
	}

	internal override void SubsetGlyphs(FontTable source, ICollection<ushort> glyphs)
	{
		throw new NotSupportedException();
	}
}
