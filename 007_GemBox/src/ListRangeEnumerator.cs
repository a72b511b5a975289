/*
 * Yields the bytes of one range of a byte list, one at a time. The current byte is held in the
 * secondary code, or -1 when the range is empty or used up, and the primary code counts each step
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ListRangeEnumerator : DisposableBase
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IList<byte> list;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int index;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lastIndex;

	#endregion

	#region Constructors

	public ListRangeEnumerator(IList<byte> list)
		: this(list, 0, list.Count)
	{
	}

	public ListRangeEnumerator(IList<byte> list, int offset, int count)
	{
		this.list = list ?? throw new ArgumentNullException(StringPool.GetString(-1530346450));
		index = offset;
		// The inclusive last index. Offset 2 with count 3 gives 4, and a count of 0 gives offset
		// minus 1, so the range starts out empty.
		lastIndex = offset + count - 1;

		int currentByte;
		if (index > lastIndex)
			currentByte = -1;
		else
			currentByte = list[index];

		SetSecondaryCode(currentByte);
	}

	#endregion

	#region Methods

	protected override void ReleaseResources()
	{
		list = null;
	}

	public override bool Advance()
	{
		// Once the byte is -1, further calls change nothing and return false.
		if (GetSecondaryCode() >= 0)
		{
			var position = GetPrimaryCode();
			SetPrimaryCode(position + 1);
			index++;

			if (index <= lastIndex)
			{
				SetSecondaryCode(list[index]);
				return true;
			}

			// The step that runs past the range still moves the position, so the position ends one
			// past the last byte.
			SetSecondaryCode(-1);
		}

		return false;
	}

	#endregion
}
