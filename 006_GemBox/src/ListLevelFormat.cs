/*
 * Holds the optional settings of one list level, from start value and number style to font and
 * linked character format, behind setters that each call rbg before writing. HasSameValues
 * compares the plain values. Equals adds reference checks for paragraph style, picture and xyj(),
 * while IsEquivalentTo compares those children through their own comparison methods. Clone copies
 * the fields directly, and ApplyChildren hands font and linked element to LayoutContext.rbh.
 * Values set through the IFormatStorage implementations are wrapped in pending-state objects and
 * given to ChangeHelper.zrv as actions.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class ListLevelFormat : FormatBase<ListLevelFormat>
{
	public ListLevelFormat()
	{
	}

	public int? GetStartValue()
	{
		return startValue;
	}

	public void SetStartValue(int? value)
	{
		// rbg runs before the field write, here and in every other setter.
		rbg();
		startValue = value;
	}

	public bool? GetIsLegal()
	{
		return isLegal;
	}

	public void SetIsLegal(bool? value)
	{
		rbg();
		isLegal = value;
	}

	public int? GetLevel()
	{
		return level;
	}

	public void SetLevel(int? value)
	{
		rbg();
		level = value;
	}

	public NumberStyle? GetNumberStyle()
	{
		return numberStyle;
	}

	public void SetNumberStyle(NumberStyle? value)
	{
		rbg();
		numberStyle = value;
	}

	public string GetNumberFormat()
	{
		return numberFormat;
	}

	public void SetNumberFormat(string value)
	{
		rbg();
		numberFormat = value;
	}

	public string GetLevelText()
	{
		return levelText;
	}

	public void SetLevelText(string value)
	{
		rbg();
		levelText = value;
	}

	public int? GetTabPosition()
	{
		return tabPosition;
	}

	public void SetTabPosition(int? value)
	{
		rbg();
		tabPosition = value;
	}

	public ParagraphStyle GetParagraphStyle()
	{
		return paragraphStyle;
	}

	public void SetParagraphStyle(ParagraphStyle value)
	{
		rbg();
		paragraphStyle = value;
	}

	public bool? GetRestart()
	{
		return restart;
	}

	public void SetRestart(bool? value)
	{
		rbg();
		restart = value;
	}

	public ListTrailingCharacter? GetTrailingCharacter()
	{
		return trailingCharacter;
	}

	public void SetTrailingCharacter(ListTrailingCharacter? value)
	{
		rbg();
		trailingCharacter = value;
	}

	public string GetFontName()
	{
		return fontName;
	}

	public void SetFontName(string value)
	{
		rbg();
		fontName = value;
	}

	public bool? GetIsHidden()
	{
		return isHidden;
	}

	public void SetIsHidden(bool? value)
	{
		rbg();
		isHidden = value;
	}

	public Picture GetPicture()
	{
		return picture;
	}

	public void SetPicture(Picture value)
	{
		rbg();
		picture = value;
	}

	public HorizontalAlignment? GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(HorizontalAlignment? value)
	{
		rbg();
		alignment = value;
	}

	public ParagraphFormatData GetFont()
	{
		return font;
	}

	public void SetFont(ParagraphFormatData value)
	{
		rbg();
		font = value;
	}

	public CharacterFormatData GetLinkedElement()
	{
		return linkedElement;
	}

	public void SetLinkedElement(CharacterFormatData value)
	{
		rbg();
		linkedElement = value;
	}

	/// <summary>
	/// List levels have no style, style setter or format tracker: these overrides return null or do
	/// nothing, and CloneSelf returns null as well.
	/// </summary>
	protected override Style CreateStyle()
	{
		return null;
	}

	protected override void __n2b3f04ffed80b4c1415216c8(Style value)
	{
	}

	protected override FormatTracker<ListLevelFormat> GetStyleCollection()
	{
		return null;
	}

	public override ListLevelFormat CloneSelf()
	{
		return null;
	}

	private bool HasSameValues(ListLevelFormat other)
	{
		// Compares every plain field and leaves paragraphStyle, picture, font and linkedElement to
		// the callers. Each nullable pair matches only when presence and value both match. For
		// example, startValue null against 0 gives 0 == 0 but false == true, so the result is
		// false.
		if (other != null)
		{
			int? ownInt = startValue;
			int? otherInt = other.startValue;
			if (ownInt.GetValueOrDefault() == otherInt.GetValueOrDefault() &
				ownInt.HasValue == otherInt.HasValue)
			{
				bool? ownBool = isLegal;
				bool? otherBool = other.isLegal;
				if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() &
					ownBool.HasValue == otherBool.HasValue)
				{
					// The reused locals swap roles here and again for isHidden. The test is
					// symmetric, so the result is unaffected.
					otherInt = level;
					ownInt = other.level;
					if (otherInt.GetValueOrDefault() == ownInt.GetValueOrDefault() &
						otherInt.HasValue == ownInt.HasValue)
					{
						NumberStyle? ownStyle = numberStyle;
						NumberStyle? otherStyle = other.numberStyle;
						// numberFormat, levelText and fontName are strings compared by value with
						// ==. Two nulls match, and null never matches a non-null string.
						if (ownStyle.GetValueOrDefault() == otherStyle.GetValueOrDefault() & ownStyle.HasValue == otherStyle.HasValue && numberFormat == other.numberFormat && levelText == other.levelText)
						{
							ownInt = tabPosition;
							otherInt = other.tabPosition;
							if (ownInt.GetValueOrDefault() == otherInt.GetValueOrDefault() &
								ownInt.HasValue == otherInt.HasValue)
							{
								ownBool = restart;
								otherBool = other.restart;
								if (ownBool.GetValueOrDefault() == otherBool.GetValueOrDefault() &
									ownBool.HasValue == otherBool.HasValue)
								{
									ListTrailingCharacter? ownTrailing = trailingCharacter;
									ListTrailingCharacter? otherTrailing = other.trailingCharacter;
									if (ownTrailing.GetValueOrDefault() == otherTrailing.GetValueOrDefault() & ownTrailing.HasValue == otherTrailing.HasValue && fontName == other.fontName)
									{
										otherBool = isHidden;
										ownBool = other.isHidden;
										if (otherBool.GetValueOrDefault() == ownBool.GetValueOrDefault() &
											otherBool.HasValue == ownBool.HasValue)
										{
											HorizontalAlignment? ownAlignment = alignment;
											HorizontalAlignment? otherAlignment = other.alignment;
											// Once every other field matches, alignment alone
											// decides the result.
											return ownAlignment.GetValueOrDefault() == otherAlignment.GetValueOrDefault() & ownAlignment.HasValue == otherAlignment.HasValue;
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

	internal bool IsEquivalentTo(ListLevelFormat other)
	{
		if (HasSameValues(other))
		{
			// Each child matches when both sides refer to the same object, including both being
			// null. It also matches when this side is non-null and its own method
			// (__nf93b2655330770a77dfed470, aglz, vuu or acxk) accepts the other, so distinct
			// objects can still count as equivalent.
			if (((object)paragraphStyle == (object)other.paragraphStyle || (paragraphStyle != null && paragraphStyle.__nf93b2655330770a77dfed470(other.paragraphStyle))) && ((object)picture == (object)other.picture || (picture != null && picture.aglz(other.picture))))
			{
				if ((object)font == (object)other.font || (font != null && font.vuu(other.font)))
				{
					if ((object)linkedElement == (object)other.linkedElement || (linkedElement != null && linkedElement.acxk(other.linkedElement)))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public override bool Equals(ListLevelFormat other)
	{
		// Stricter than IsEquivalentTo: paragraph style and picture must be the same objects, font
		// and linkedElement use Equals, and xyj() must be the same object. A null other fails in
		// HasSameValues before any of its members is read.
		if (HasSameValues(other) && (object)paragraphStyle == (object)other.paragraphStyle && (object)picture == (object)other.picture)
		{
			if ((object)font == (object)other.font || (font != null && font.Equals(other.font)))
			{
				if ((object)linkedElement == (object)other.linkedElement || (linkedElement != null && linkedElement.Equals(other.linkedElement)))
				{
					return (object)xyj() == (object)other.xyj();
				}
			}
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Combines one hash per field through HashHelper.vzp and uses 0 for a null field. xyj() is
		// left out, so objects that Equals accepts still hash alike.
		return HashHelper.vzp(new int[]
		{
			(startValue != null) ? startValue.GetHashCode() : 0,
			(isLegal != null) ? isLegal.GetHashCode() : 0,
			(level != null) ? level.GetHashCode() : 0,
			(numberStyle != null) ? numberStyle.GetHashCode() : 0,
			(numberFormat != null) ? numberFormat.GetHashCode() : 0,
			(levelText != null) ? levelText.GetHashCode() : 0,
			(tabPosition != null) ? tabPosition.GetHashCode() : 0,
			(paragraphStyle != null) ? paragraphStyle.GetHashCode() : 0,
			(restart != null) ? restart.GetHashCode() : 0,
			(trailingCharacter != null) ? trailingCharacter.GetHashCode() : 0,
			(fontName != null) ? fontName.GetHashCode() : 0,
			(isHidden != null) ? isHidden.GetHashCode() : 0,
			(picture != null) ? picture.GetHashCode() : 0,
			(alignment != null) ? alignment.GetHashCode() : 0,
			(font != null) ? font.GetHashCode() : 0,
			(linkedElement != null) ? linkedElement.GetHashCode() : 0
		});
	}

	public override ListLevelFormat Clone()
	{
		ListLevelFormat clone = new ListLevelFormat
		{
			startValue = startValue,
			isLegal = isLegal,
			level = level,
			numberStyle = numberStyle,
			numberFormat = numberFormat,
			levelText = levelText,
			tabPosition = tabPosition,
			paragraphStyle = paragraphStyle,
			restart = restart,
			trailingCharacter = trailingCharacter,
			fontName = fontName,
			isHidden = isHidden,
			picture = picture,
			alignment = alignment,
			font = font,
			linkedElement = linkedElement,
		};
		// The object initializer sets fields without the setters, so rbg is not called on the
		// clone. Font, picture, paragraphStyle and linkedElement are assigned as-is, not cloned,
		// and xyj() is copied last.
		clone.xyk(xyj());
		return clone;
	}

	protected override void ApplyChildren()
	{
		// Hands both child formats to LayoutContext.rbh, font first.
		LayoutContext.rbh(font);
		LayoutContext.rbh(linkedElement);
	}

	void IFormatStorage<ParagraphFormatData>.__n82579e1f704d0015cb20112e(ParagraphFormatData value)
	{
		// No field is assigned here. The value is captured in a PendingParagraphStyleState, and
		// its Apply is given to ChangeHelper.zrv as an action on this object.
		ChangeHelper.zrv(this, new Action<ListLevelFormat>(new PendingParagraphStyleState { value = value }.Apply));
	}

	FormatTracker<ParagraphFormatData> IFormatStorage<ParagraphFormatData>.__n91a3f1bfc1518aa71939fd62()
	{
		// Returns null, and the CharacterFormatData counterpart below does the same, so neither
		// child type offers a tracker here.
		return null;
	}

	void IFormatStorage<CharacterFormatData>.__n82579e1f704d0015cb20112e(CharacterFormatData value)
	{
		ChangeHelper.zrv(this, new Action<ListLevelFormat>(new PendingLinkedElementState { value = value }.Apply));
	}

	FormatTracker<CharacterFormatData> IFormatStorage<CharacterFormatData>.__n91a3f1bfc1518aa71939fd62()
	{
		return null;
	}

	[Serializable]
	private sealed partial class ListLevelDefaults
	{
		static ListLevelDefaults()
		{
			// Like the two generic getter classes below, the static constructor creates one shared
			// Instance before the type is first used.
			Instance = new ListLevelFormat.ListLevelDefaults();
		}

		public ListLevelDefaults()
		{
		}
	}

	[Serializable]
	private sealed partial class FontGetter<T0>
	{
		static FontGetter()
		{
			ListLevelFormat.FontGetter<T0>.Instance = new ListLevelFormat.FontGetter<T0>();
		}

		public FontGetter()
		{
		}

		internal ParagraphFormatData GetFontOf(ListLevelFormat format)
		{
			return format.GetFont();
		}
	}

	[Serializable]
	private sealed partial class LinkedElementGetter<T0>
	{
		static LinkedElementGetter()
		{
			ListLevelFormat.LinkedElementGetter<T0>.Instance = new ListLevelFormat.LinkedElementGetter<T0>();
		}

		public LinkedElementGetter()
		{
		}

		internal CharacterFormatData GetLinkedElementOf(ListLevelFormat format)
		{
			return format.GetLinkedElement();
		}
	}

	private sealed partial class PendingLinkedElementState
	{
		public PendingLinkedElementState()
		{
		}
	}

	private sealed partial class PendingParagraphStyleState
	{
		public PendingParagraphStyleState()
		{
		}
	}
}
