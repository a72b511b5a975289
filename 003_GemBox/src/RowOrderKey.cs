/*
 * A key of four ints. Compare orders by primary key descending, then by secondary key ascending.
 * The tertiary and quaternary keys never take part, so keys that differ only there compare as 0.
 */
using System.Diagnostics;

internal struct RowOrderKey
{
	/// <summary>
	/// ": this()" zeroes every field first, which a struct constructor needs before it can call the
	/// setters.
	/// </summary>
	private RowOrderKey(RowOrderKey rhs) : this()
	{
		this.SetPrimaryKey(rhs.GetPrimaryKey());
		this.SetSecondaryKey(rhs.GetSecondaryKey());
		this.SetTertiaryKey(rhs.GetTertiaryKey());
		this.SetQuaternaryKey(rhs.GetQuaternaryKey());
	}

	public readonly int GetPrimaryKey()
	{
		return this.primaryKey;
	}

	public void SetPrimaryKey(int value)
	{
		this.primaryKey = value;
	}

	public readonly int GetSecondaryKey()
	{
		return this.secondaryKey;
	}

	public void SetSecondaryKey(int value)
	{
		this.secondaryKey = value;
	}

	public readonly int GetTertiaryKey()
	{
		return this.tertiaryKey;
	}

	public void SetTertiaryKey(int value)
	{
		this.tertiaryKey = value;
	}

	public readonly int GetQuaternaryKey()
	{
		return this.quaternaryKey;
	}

	public void SetQuaternaryKey(int value)
	{
		this.quaternaryKey = value;
	}

	public static int Compare(RowOrderKey lhs, RowOrderKey rhs)
	{
		// A higher primary key sorts first: primaries 5 and 3 give -1.
		if (lhs.GetPrimaryKey() > rhs.GetPrimaryKey())
		{
			return -1;
		}
		if (lhs.GetPrimaryKey() < rhs.GetPrimaryKey())
		{
			return 1;
		}
		// Equal secondary keys give 0.
		if (lhs.GetSecondaryKey() == rhs.GetSecondaryKey())
		{
			return 0;
		}
		// Secondary keys sort ascending: 2 against 7 gives -1.
		if (lhs.GetSecondaryKey() > rhs.GetSecondaryKey())
		{
			return 1;
		}
		return -1;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int primaryKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int secondaryKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tertiaryKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int quaternaryKey;
}
