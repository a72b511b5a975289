/*
 * Stores optional table-cell formatting, each property null until it is set, and provides
 * equality, hashing and cloning over all of them. Every setter calls rbg before writing its field,
 * and Clone goes through those setters, so the copy is treated the same way. Equals needs matching
 * cell properties plus the same xyj() object by reference, while HasSameCellProperties leaves
 * xyj() out. No style is created or applied, and the format tracker comes from xyj().aera().gjf().
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal sealed partial class CellFormatData : FormatBase<CellFormatData>
{
	public CellFormatData()
	{
	}

	protected override Style CreateStyle()
	{
		return null;
	}

	protected override void __n2b3f04ffed80b4c1415216c8(Style value)
	{
	}

	public TableWidth? GetPreferredWidth()
	{
		return preferredWidth;
	}

	public void SetPreferredWidth(TableWidth? value)
	{
		// rbg runs before the field changes, and every setter in this class keeps that order.
		rbg();
		preferredWidth = value;
	}

	public VerticalAlignment? GetVerticalAlignment()
	{
		return verticalAlignment;
	}

	public void SetVerticalAlignment(VerticalAlignment? value)
	{
		rbg();
		verticalAlignment = value;
	}

	public Padding? GetPadding()
	{
		return padding;
	}

	public void SetPadding(Padding? value)
	{
		rbg();
		// A null value, or one for which agbm() returns true, is stored as null, so GetPadding
		// then reports no padding rather than that value.
		padding = value.HasValue && !value.Value.agbm() ? value : default(Padding?);
	}

	public double? GetPaddingLeft()
	{
		// Yields Left only when a padding is stored and agbi() holds for it, and returns null
		// otherwise. The Top, Right and Bottom getters follow the same pattern with agbj, agbk and
		// agbl.
		if (padding.HasValue)
		{
			Padding value = padding.Value;
			if (value.agbi())
			{
				return value.Left;
			}
		}
		return default(double?);
	}

	public double? GetPaddingTop()
	{
		if (padding.HasValue)
		{
			Padding value = padding.Value;
			if (value.agbj())
			{
				return value.Top;
			}
		}
		return default(double?);
	}

	public double? GetPaddingRight()
	{
		if (padding.HasValue)
		{
			Padding value = padding.Value;
			if (value.agbk())
			{
				return value.Right;
			}
		}
		return default(double?);
	}

	public double? GetPaddingBottom()
	{
		if (padding.HasValue)
		{
			Padding value = padding.Value;
			if (value.agbl())
			{
				return value.Bottom;
			}
		}
		return default(double?);
	}

	public bool? GetNoWrap()
	{
		return noWrap;
	}

	public void SetNoWrap(bool? value)
	{
		rbg();
		noWrap = value;
	}

	public bool? GetHideEndMark()
	{
		return hideEndMark;
	}

	public void SetHideEndMark(bool? value)
	{
		rbg();
		hideEndMark = value;
	}

	public Borders GetBorders()
	{
		return borders;
	}

	public void SetBorders(Borders value)
	{
		rbg();
		borders = value;
	}

	public Shading? GetShading()
	{
		return shading;
	}

	public void SetShading(Shading? value)
	{
		rbg();
		shading = value;
	}

	public TableCellTextDirection? GetTextDirection()
	{
		return textDirection;
	}

	public void SetTextDirection(TableCellTextDirection? value)
	{
		rbg();
		textDirection = value;
	}

	public bool? GetFitText()
	{
		return fitText;
	}

	public void SetFitText(bool? value)
	{
		rbg();
		fitText = value;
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

	public TableCellFormatRevision GetFormatRevision()
	{
		return formatRevision;
	}

	public void SetFormatRevision(TableCellFormatRevision value)
	{
		rbg();
		formatRevision = value;
	}

	protected override FormatTracker<CellFormatData> GetStyleCollection()
	{
		return xyj().aera().gjf();
	}

	public override CellFormatData CloneSelf()
	{
		// Returns the result of formatRevision's IFormatStorage member, or null when no format
		// revision is set, so it does not copy this object.
		return ((IFormatStorage<CellFormatData>)formatRevision)?.__ncadf52488f3ab19decbcd120();
	}

	public override CellFormatData Clone()
	{
		CellFormatData clone = new CellFormatData();
		// Copies the xyj() owner first and then each property through its setter. Borders are
		// passed unchanged, while the two revisions go through ahnk and ahls, and ?. keeps a null
		// revision null.
		clone.xyk(xyj());
		clone.SetPreferredWidth(GetPreferredWidth());
		clone.SetVerticalAlignment(GetVerticalAlignment());
		clone.SetPadding(GetPadding());
		clone.SetNoWrap(GetNoWrap());
		clone.SetHideEndMark(GetHideEndMark());
		clone.SetBorders(GetBorders());
		clone.SetShading(GetShading());
		clone.SetTextDirection(GetTextDirection());
		clone.SetFitText(GetFitText());
		clone.SetFormatRevision(GetFormatRevision()?.ahnk());
		clone.SetRevision(GetRevision()?.ahls());
		return clone;
	}

	public override int GetHashCode()
	{
		// XORs the hash of xyj() with the hash of every property, and GetHashCodeOrZero turns a
		// null into 0, so the hash covers the same values that Equals compares.
		return GetHashCodeOrZero(xyj()) ^
			GetHashCodeOrZero(GetPreferredWidth()) ^
			GetHashCodeOrZero(GetVerticalAlignment()) ^
			GetHashCodeOrZero(GetPadding()) ^
			GetHashCodeOrZero(GetNoWrap()) ^
			GetHashCodeOrZero(GetHideEndMark()) ^
			GetHashCodeOrZero(GetBorders()) ^
			GetHashCodeOrZero(GetShading()) ^
			GetHashCodeOrZero(GetTextDirection()) ^
			GetHashCodeOrZero(GetFitText()) ^
			GetHashCodeOrZero(GetFormatRevision()) ^
			GetHashCodeOrZero(GetRevision());
	}

	private static int GetHashCodeOrZero(object value)
	{
		if (value != null)
		{
			return value.GetHashCode();
		}
		return 0;
	}

	public override bool Equals(CellFormatData other)
	{
		// HasSameCellProperties returns false for a null other before other.xyj() is reached, so
		// null input yields false rather than throwing.
		return HasSameCellProperties(other) && (object)xyj() == (object)other.xyj();
	}

	internal bool HasSameCellProperties(CellFormatData other)
	{
		if (other != null)
		{
			TableWidth? ownWidth = GetPreferredWidth();
			TableWidth? otherWidth = other.GetPreferredWidth();
			// Nullable structs match when both are unset, or when both are set with equal values.
			// A set value and an unset one never match.
			if (ownWidth.HasValue == otherWidth.HasValue ? (((ownWidth == null) || (ownWidth.GetValueOrDefault() == otherWidth.GetValueOrDefault()))) : false)
			{
				VerticalAlignment? ownAlignment = GetVerticalAlignment();
				VerticalAlignment? otherAlignment = other.GetVerticalAlignment();
				// The non-short-circuit & checks value and presence together. For null against the
				// enum's default member the values match, but HasValue differs, so the result is
				// false.
				if (ownAlignment.GetValueOrDefault() == otherAlignment.GetValueOrDefault() & ownAlignment.HasValue == otherAlignment.HasValue)
				{
					Padding? ownPadding = GetPadding();
					Padding? otherPadding = other.GetPadding();
					if ((ownPadding.HasValue == otherPadding.HasValue) ? (((ownPadding == null) || (ownPadding.GetValueOrDefault() == otherPadding.GetValueOrDefault()))) : false)
					{
						bool? ownBool = GetNoWrap();
						bool? otherBool = other.GetNoWrap();
						if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() & ownBool.HasValue == otherBool.HasValue)
						{
							// The reused locals swap roles here, but the test is symmetric, so own
							// and other still compare correctly.
							otherBool = GetHideEndMark();
							ownBool = other.GetHideEndMark();
							// Borders are compared with the type's == operator, while both
							// revisions at the end use object.Equals, which counts two nulls as
							// equal.
							if (otherBool.GetValueOrDefault() == ownBool.GetValueOrDefault() & otherBool.HasValue == ownBool.HasValue && GetBorders() == other.GetBorders())
							{
								Shading? ownShading = GetShading();
								Shading? otherShading = other.GetShading();
								if ((ownShading.HasValue == otherShading.HasValue) ? (((ownShading == null) || (ownShading.GetValueOrDefault() == otherShading.GetValueOrDefault()))) : false)
								{
									TableCellTextDirection? ownDirection = GetTextDirection();
									TableCellTextDirection? otherDirection = other.GetTextDirection();
									if (ownDirection.GetValueOrDefault() == otherDirection.GetValueOrDefault() & ownDirection.HasValue == otherDirection.HasValue)
									{
										ownBool = GetFitText();
										otherBool = other.GetFitText();
										if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() & ownBool.HasValue == otherBool.HasValue)
										{
											if (object.Equals(GetFormatRevision(), other.GetFormatRevision()))
											{
												return object.Equals(GetRevision(), other.GetRevision());
											}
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
