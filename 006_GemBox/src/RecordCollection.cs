/*
 * A collection of MimeEncoder items that rejects null and, on each insert, raises two running
 * maxima: the highest encoding state seen and, once that reaches Encoded, the highest charset
 * level.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed class RecordCollection : Collection<MimeEncoder>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FragmentKind _maxVersion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CharacterSet _maxLength;

	public RecordCollection()
	{
	}

	public FragmentKind GetMaxVersion()
	{
		return _maxVersion;
	}

	private void SetMaxVersion(FragmentKind value)
	{
		_maxVersion = value;
	}

	public CharacterSet GetMaxLength()
	{
		return _maxLength;
	}

	private void SetMaxLength(CharacterSet value)
	{
		_maxLength = value;
	}

	protected override void InsertItem(int index, MimeEncoder item)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));
		if (item.GetEncodingState() > GetMaxVersion())
		{
			SetMaxVersion(item.GetEncodingState());
		}
		// A level counts only once the maximum state is Encoded, including for the item that
		// raised it; levels of earlier items are ignored. Removal does not lower either maximum.
		if (GetMaxVersion() == FragmentKind.Encoded && item.GetCharsetLevel() > GetMaxLength())
		{
			SetMaxLength(item.GetCharsetLevel());
		}
		base.InsertItem(index, item);
	}
}
