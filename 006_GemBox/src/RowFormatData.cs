/*
 * Stores optional table-row formatting, such as height, header flag, grid counts and widths before
 * and after the row, each null until it is set. Setters call rbg before writing. Clone copies the
 * xyj() owner and then goes through the setters, passing the revisions through ahnt and ahls.
 * Equality needs HasSameRowProperties plus the same xyj() object, and the format tracker comes
 * from xyj().aera().gjd().
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal sealed partial class RowFormatData : FormatBase<RowFormatData>
{
	public RowFormatData()
	{
	}

	protected override Style CreateStyle()
	{
		return null;
	}

	protected override void __n2b3f04ffed80b4c1415216c8(Style value)
	{
	}

	public TableRowHeight? GetRowHeight()
	{
		return rowHeight;
	}

	public void SetRowHeight(TableRowHeight? value)
	{
		rbg();
		// Like every setter here, this calls rbg before the field changes.
		rowHeight = value;
	}

	public bool? GetAllowBreakAcrossPages()
	{
		return allowBreakAcrossPages;
	}

	public void SetAllowBreakAcrossPages(bool? value)
	{
		rbg();
		allowBreakAcrossPages = value;
	}

	public bool? GetIsHeader()
	{
		return isHeader;
	}

	public void SetIsHeader(bool? value)
	{
		rbg();
		isHeader = value;
	}

	public bool? GetCantSplit()
	{
		return cantSplit;
	}

	public void SetCantSplit(bool? value)
	{
		rbg();
		cantSplit = value;
	}

	public TableRowFormatRevision GetFormatRevision()
	{
		return formatRevision;
	}

	public void SetFormatRevision(TableRowFormatRevision value)
	{
		rbg();
		formatRevision = value;
	}

	public int? GetGridBefore()
	{
		return gridBefore;
	}

	public void SetGridBefore(int? value)
	{
		rbg();
		gridBefore = value;
	}

	public int? GetGridAfter()
	{
		return gridAfter;
	}

	public void SetGridAfter(int? value)
	{
		rbg();
		gridAfter = value;
	}

	public TableWidth? GetWidthBefore()
	{
		return widthBefore;
	}

	public void SetWidthBefore(TableWidth? value)
	{
		rbg();
		widthBefore = value;
	}

	public TableWidth? GetWidthAfter()
	{
		return widthAfter;
	}

	public void SetWidthAfter(TableWidth? value)
	{
		rbg();
		widthAfter = value;
	}

	public Revision GetRevision()
	{
		return revision;
	}

	public void SetRevision(Revision value)
	{
		rbg();
		revision = value;
	}

	protected override FormatTracker<RowFormatData> GetStyleCollection()
	{
		return xyj().aera().gjd();
	}

	public override RowFormatData CloneSelf()
	{
		// Returns the result of formatRevision's IFormatStorage member, or null when no format
		// revision is set.
		return ((IFormatStorage<RowFormatData>)formatRevision)?.__ncadf52488f3ab19decbcd120();
	}

	public override RowFormatData Clone()
	{
		RowFormatData clone = new RowFormatData();
		clone.xyk(xyj());
		clone.SetRowHeight(GetRowHeight());
		clone.SetAllowBreakAcrossPages(GetAllowBreakAcrossPages());
		clone.SetIsHeader(GetIsHeader());
		clone.SetCantSplit(GetCantSplit());
		clone.SetGridBefore(GetGridBefore());
		clone.SetGridAfter(GetGridAfter());
		clone.SetWidthBefore(GetWidthBefore());
		clone.SetWidthAfter(GetWidthAfter());
		// The revisions are passed through ahnt and ahls, and ?. keeps a missing revision null
		// instead of throwing.
		clone.SetFormatRevision(GetFormatRevision()?.ahnt());
		clone.SetRevision(GetRevision()?.ahls());
		return clone;
	}

	public override int GetHashCode()
	{
		// XORs xyj()'s hash with each property's hash. Nullable GetHashCode yields 0 for an unset
		// value and the revisions use ?? 0, so unset properties leave the hash unchanged.
		return xyj().GetHashCode() ^
			GetRowHeight().GetHashCode() ^
			GetAllowBreakAcrossPages().GetHashCode() ^
			GetIsHeader().GetHashCode() ^
			GetCantSplit().GetHashCode() ^
			GetGridBefore().GetHashCode() ^
			GetGridAfter().GetHashCode() ^
			GetWidthBefore().GetHashCode() ^
			GetWidthAfter().GetHashCode() ^
			(GetRevision()?.GetHashCode() ?? 0) ^ (GetFormatRevision()?.GetHashCode() ?? 0);
	}

	public override bool Equals(RowFormatData other)
	{
		// HasSameRowProperties rejects a null other before other.xyj() is evaluated.
		if (HasSameRowProperties(other) && (object)xyj() == (object)other.xyj())
		{
			return true;
		}
		return false;
	}

	internal bool HasSameRowProperties(RowFormatData other)
	{
		if (other == null)
		{
			return false;
		}
		TableRowHeight? ownHeight = GetRowHeight();
		TableRowHeight? otherHeight = other.GetRowHeight();
		// Nullable structs match when both are unset, or when both are set with equal values. A
		// set value and an unset one never match.
		if ((ownHeight.HasValue == otherHeight.HasValue) ? (((ownHeight == null) || (ownHeight.GetValueOrDefault() == otherHeight.GetValueOrDefault()))) : false)
		{
			bool? ownBool = GetAllowBreakAcrossPages();
			bool? otherBool = other.GetAllowBreakAcrossPages();
			// The & evaluates both sides. For AllowBreakAcrossPages null against false, the
			// defaults give false == false, but HasValue compares false with true, so the rows
			// differ.
			if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() & ownBool.HasValue == otherBool.HasValue)
			{
				// The locals swap roles here and for GridAfter and WidthAfter. Each test is
				// symmetric, so the result is unchanged.
				otherBool = GetIsHeader();
				ownBool = other.GetIsHeader();
				if (otherBool.GetValueOrDefault() == ownBool.GetValueOrDefault() & otherBool.HasValue == ownBool.HasValue)
				{
					ownBool = GetCantSplit();
					otherBool = other.GetCantSplit();
					if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() & ownBool.HasValue == otherBool.HasValue)
					{
						int? ownInt = GetGridBefore();
						int? otherInt = other.GetGridBefore();
						if (ownInt.GetValueOrDefault() == otherInt.GetValueOrDefault() & ownInt.HasValue == otherInt.HasValue)
						{
							otherInt = GetGridAfter();
							ownInt = other.GetGridAfter();
							if (otherInt.GetValueOrDefault() == ownInt.GetValueOrDefault() & otherInt.HasValue == ownInt.HasValue)
							{
								TableWidth? ownWidth = GetWidthBefore();
								TableWidth? otherWidth = other.GetWidthBefore();
								if ((ownWidth.HasValue == otherWidth.HasValue) ? (((ownWidth == null) || (ownWidth.GetValueOrDefault() == otherWidth.GetValueOrDefault()))) : false)
								{
									otherWidth = GetWidthAfter();
									ownWidth = other.GetWidthAfter();
									if ((otherWidth.HasValue == ownWidth.HasValue) ? (((otherWidth == null) || (otherWidth.GetValueOrDefault() == ownWidth.GetValueOrDefault()))) : false)
									{
										// object.Equals counts two null revisions as equal and
										// otherwise defers to the first revision's Equals.
										if (object.Equals(GetRevision(), other.GetRevision()))
										{
											return object.Equals(GetFormatRevision(), other.GetFormatRevision());
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
}
