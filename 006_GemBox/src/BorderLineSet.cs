/// <summary>
/// Keeps one BorderLine for each of the four sides in its own field and exposes them through
/// per-side getters and setters and through an indexer keyed by BorderSide3, or by Side after
/// ToSide converts it. Enumeration walks the sides that EnumerateSides yields and pairs each with
/// the value read through the virtual indexer. A subclass that overrides the indexer or
/// EnumerateSides therefore also changes what enumeration and ToString report. ToString, Equals and
/// GetHashCode are sealed, and equality stays reference-based.
/// </summary>
internal class BorderLineSet : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<BorderSide3, BorderLine>>, System.Collections.IEnumerable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BorderLine left;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BorderLine right;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BorderLine top;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BorderLine bottom;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly BorderSide3[] sides = new BorderSide3[4]
	{
		BorderSide3.Left,
		BorderSide3.Top,
		BorderSide3.Right,
		BorderSide3.Bottom
	};

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public virtual BorderLine this[BorderSide3 side]
	{
		get
		{
			switch (side)
			{
			case BorderSide3.Left:
				return GetLeft();
			case BorderSide3.Right:
				return GetRight();
			case BorderSide3.Top:
				return GetTop();
			case BorderSide3.Bottom:
				return GetBottom();
			default:
				throw new System.NotSupportedException(ResourceStrings.GetString(-1865413922));
			}
		}
		set
		{
			switch (side)
			{
			case BorderSide3.Left:
				SetLeft(value);
				break;
			case BorderSide3.Right:
				SetRight(value);
				break;
			case BorderSide3.Top:
				SetTop(value);
				break;
			case BorderSide3.Bottom:
				SetBottom(value);
				break;
			default:
				throw new System.NotSupportedException(ResourceStrings.GetString(-1865413922));
			}
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public BorderLine this[Side side] => this[ToSide(side)];

	public BorderLine GetLeft()
	{
		return left;
	}

	public void SetLeft(BorderLine value)
	{
		left = value;
	}

	public BorderLine GetRight()
	{
		return right;
	}

	public void SetRight(BorderLine value)
	{
		right = value;
	}

	public BorderLine GetTop()
	{
		return top;
	}

	public void SetTop(BorderLine value)
	{
		top = value;
	}

	public BorderLine GetBottom()
	{
		return bottom;
	}

	public void SetBottom(BorderLine value)
	{
		bottom = value;
	}

	/// <summary>
	/// Returns the shared static array itself. Overriding this lets a subclass report a subset of
	/// the sides or a different order.
	/// </summary>
	protected virtual System.Collections.Generic.IEnumerable<BorderSide3> EnumerateSides()
	{
		return sides;
	}

	/// <summary>
	/// Only the four named Side values map across, and any other value throws
	/// NotSupportedException.
	/// </summary>
	public static BorderSide3 ToSide(Side side)
	{
		return side switch
		{
			Side.Left => BorderSide3.Left, 
			Side.Right => BorderSide3.Right, 
			Side.Top => BorderSide3.Top, 
			Side.Bottom => BorderSide3.Bottom, 
			_ => throw new System.NotSupportedException(ResourceStrings.GetString(-1865414339)), 
		};
	}

	public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<BorderSide3, BorderLine>> GetEnumerator()
	{
		foreach (BorderSide3 side in EnumerateSides())
		{
			// Values are read through the indexer, so a side that was never set yields a pair with
			// a null value.
			yield return new System.Collections.Generic.KeyValuePair<BorderSide3, BorderLine>(side, this[side]);
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public sealed override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (System.Collections.Generic.KeyValuePair<BorderSide3, BorderLine> item in this)
		{
			stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865414381), item.Key, item.Value);
		}
		// When at least one entry was appended, the last two characters are cut off. An empty
		// builder, or one shorter than two characters, is returned unchanged.
		if (stringBuilder.Length >= 2)
		{
			stringBuilder.Length -= 2;
		}
		return stringBuilder.ToString();
	}

	public sealed override bool Equals(object obj)
	{
		// Sealed so that no subclass can switch to value equality. Two sets with identical lines
		// are equal only if they are the same object.
		return base.Equals(obj);
	}

	public sealed override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
