/*
 * Holds rendering and layout options as private fields with plain get/set pairs. Nothing is
 * validated or derived, and each setter assigns only its own field. Twelve of the fields are also
 * exposed through explicit ExportOptionsBase members, each of which calls the matching getter,
 * with the alignment cast to Int32. Code holding the object only as ExportOptionsBase sees those
 * twelve values and no others.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The constructor sets nothing, so every number starts at 0, every flag at false, and every
/// reference or nullable field at null until a setter runs.
/// </summary>
internal sealed class RenderSettings: ExportOptionsBase
{
	/// <summary>
	/// Any double is stored as given, including 0, negatives and NaN.
	/// </summary>
	private Double scale;
	private LineNumberRestart paint;
	private Int32 startIndex;
	/// <summary>
	/// No check ties startIndex to endIndex: either setter accepts any value, including a start
	/// placed after the end.
	/// </summary>
	private Int32 endIndex;
	private SectionBreakKind layout;
	private Boolean isClosed;
	private Double minX;
	private Double minY;
	/// <summary>
	/// Nullable: null, the default, stays distinct from page 0.
	/// </summary>
	private Int32? pageNumber;
	private Double width;
	private Double height;
	private Double offsetX;
	private Double offsetY;
	private Boolean isVisible;
	private Boolean isLocked;
	private Double spacingBefore;
	private Double spacingAfter;
	private Boolean keepTogether;
	/// <summary>
	/// The same fyn instance given to the setter is returned by the getter.
	/// </summary>
	private fyn tabStops;
	/// <summary>
	/// Both ID sets are held by reference. The getters return the stored HashSet itself, so adding
	/// to a returned set changes these settings, and nothing here ever creates one.
	/// </summary>
	private HashSet<Int32> usedIds;
	private HashSet<Int32> pendingIds;
	private Boolean isDirty;
	private Boolean isHidden;
	private Boolean isRotated;
	/// <summary>
	/// Any Int32 is accepted for the counts, zero and negatives included.
	/// </summary>
	private Int32 columnCount;
	private Int32 rowCount;
	private Double margin;
	private Boolean isSelected;
	/// <summary>
	/// The array is kept by reference, like the payload, so callers changing its elements change
	/// the settings.
	/// </summary>
	private Dimensions[] items;

	private Boolean isReadOnly;
	private Boolean isEnabled;
	private Int32 level;
	private Boolean isHeader;
	private Boolean isFooter;
	private Int32 firstRow;
	/// <summary>
	/// Like startIndex and endIndex, firstRow and lastRow are independent of each other, and both
	/// reach ExportOptionsBase unchanged.
	/// </summary>
	private Int32 lastRow;

	private PageFillOrder alignment;

	private ColorValue2 font;
	/// <summary>
	/// Null, the default, stays distinct from a spacing of 0.
	/// </summary>
	private Double? lineSpacing;

	private Int32 sequence;
	private String title;
	private String description;
	private Byte[] payload;
	/// <summary>
	/// Any object, boxed values included, is returned as-is by GetTag and by the explicit member.
	/// </summary>
	private Object tag;
	private Int32? parentId;

	public RenderSettings() { }

	public Double GetScale()
	{
		return scale;
	}

	public void SetScale(Double value)
	{
		scale = value;
	}

	public LineNumberRestart GetPaint()
	{
		return paint;
	}

	public void SetPaint(LineNumberRestart value)
	{
		paint = value;
	}

	public Int32 GetStartIndex()
	{
		return startIndex;
	}

	public void SetStartIndex(Int32 value)
	{
		startIndex = value;
	}

	public Int32 GetEndIndex()
	{
		return endIndex;
	}

	public void SetEndIndex(Int32 value)
	{
		endIndex = value;
	}

	public SectionBreakKind GetLayout()
	{
		return layout;
	}

	public void SetLayout(SectionBreakKind value)
	{
		layout = value;
	}

	public Boolean GetIsClosed()
	{
		return isClosed;
	}

	public void SetIsClosed(Boolean value)
	{
		isClosed = value;
	}

	public Double GetMinX()
	{
		return minX;
	}

	public void SetMinX(Double value)
	{
		minX = value;
	}

	public Double GetMinY()
	{
		return minY;
	}

	public void SetMinY(Double value)
	{
		minY = value;
	}

	public Int32? GetPageNumber()
	{
		return pageNumber;
	}

	public void SetPageNumber(Int32? value)
	{
		pageNumber = value;
	}

	public Double GetWidth()
	{
		return width;
	}

	public void SetWidth(Double value)
	{
		width = value;
	}

	public Double GetHeight()
	{
		return height;
	}

	public void SetHeight(Double value)
	{
		height = value;
	}

	public Double GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(Double value)
	{
		offsetX = value;
	}

	public Double GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(Double value)
	{
		offsetY = value;
	}

	public Boolean GetIsVisible()
	{
		return isVisible;
	}

	public void SetIsVisible(Boolean value)
	{
		isVisible = value;
	}

	public Boolean GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(Boolean value)
	{
		isLocked = value;
	}

	public Double GetSpacingBefore()
	{
		return spacingBefore;
	}

	public void SetSpacingBefore(Double value)
	{
		spacingBefore = value;
	}

	public Double GetSpacingAfter()
	{
		return spacingAfter;
	}

	public void SetSpacingAfter(Double value)
	{
		spacingAfter = value;
	}

	public Boolean GetKeepTogether()
	{
		return keepTogether;
	}

	public void SetKeepTogether(Boolean value)
	{
		keepTogether = value;
	}

	public fyn GetTabStops()
	{
		return tabStops;
	}

	public void SetTabStops(fyn value)
	{
		tabStops = value;
	}

	public HashSet<Int32> GetUsedIds()
	{
		return usedIds;
	}

	/// <summary>
	/// Replaces the reference; the previous set is no longer reachable from these settings.
	/// </summary>
	public void SetUsedIds(HashSet<Int32> value)
	{
		usedIds = value;
	}

	public HashSet<Int32> GetPendingIds()
	{
		return pendingIds;
	}

	public void SetPendingIds(HashSet<Int32> value)
	{
		pendingIds = value;
	}

	public Boolean GetIsDirty()
	{
		return isDirty;
	}

	public void SetIsDirty(Boolean value)
	{
		isDirty = value;
	}

	public Boolean GetIsHidden()
	{
		return isHidden;
	}

	public void SetIsHidden(Boolean value)
	{
		isHidden = value;
	}

	public Boolean GetIsRotated()
	{
		return isRotated;
	}

	public void SetIsRotated(Boolean value)
	{
		isRotated = value;
	}


	public Int32 GetColumnCount()
	{
		return columnCount;
	}

	public void SetColumnCount(Int32 value)
	{
		columnCount = value;
	}

	public Int32 GetRowCount()
	{
		return rowCount;
	}

	public void SetRowCount(Int32 value)
	{
		rowCount = value;
	}

	public Double GetMargin()
	{
		return margin;
	}

	public void SetMargin(Double value)
	{
		margin = value;
	}

	public Boolean GetIsSelected()
	{
		return isSelected;
	}

	public void SetIsSelected(Boolean value)
	{
		isSelected = value;
	}

	public Dimensions[] GetItems()
	{
		return items;
	}

	public void SetItems(Dimensions[] value)
	{
		items = value;
	}

	public Boolean GetIsReadOnly()
	{
		return isReadOnly;
	}

	public void SetIsReadOnly(Boolean value)
	{
		isReadOnly = value;
	}

	public Boolean GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(Boolean value)
	{
		isEnabled = value;
	}

	public Int32 GetLevel()
	{
		return level;
	}

	public void SetLevel(Int32 value)
	{
		level = value;
	}

	public Boolean GetIsHeader()
	{
		return isHeader;
	}

	public void SetIsHeader(Boolean value)
	{
		isHeader = value;
	}

	public Boolean GetIsFooter()
	{
		return isFooter;
	}

	public void SetIsFooter(Boolean value)
	{
		isFooter = value;
	}

	public Int32 GetFirstRow()
	{
		return firstRow;
	}

	public void SetFirstRow(Int32 value)
	{
		firstRow = value;
	}

	public Int32 GetLastRow()
	{
		return lastRow;
	}

	public void SetLastRow(Int32 value)
	{
		lastRow = value;
	}

	public PageFillOrder GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(PageFillOrder value)
	{
		alignment = value;
	}


	public ColorValue2 GetFont()
	{
		return font;
	}

	public void SetFont(ColorValue2 value)
	{
		font = value;
	}

	public Double? GetLineSpacing()
	{
		return lineSpacing;
	}

	public void SetLineSpacing(Double? value)
	{
		lineSpacing = value;
	}


	public Int32 GetSequence()
	{
		return sequence;
	}

	public void SetSequence(Int32 value)
	{
		sequence = value;
	}

	public String GetTitle()
	{
		return title;
	}

	public void SetTitle(String value)
	{
		title = value;
	}

	public String GetDescription()
	{
		return description;
	}

	public void SetDescription(String value)
	{
		description = value;
	}

	/// <summary>
	/// Returns the stored array itself, so a caller editing it edits the settings' payload as well.
	/// </summary>
	public Byte[] GetPayload()
	{
		return payload;
	}

	public void SetPayload(Byte[] value)
	{
		payload = value;
	}

	public Object GetTag()
	{
		return tag;
	}

	public void SetTag(Object value)
	{
		tag = value;
	}

	/// <summary>
	/// Each explicit ExportOptionsBase member below can be reached only through an
	/// ExportOptionsBase reference and reads its field through the public getter; this one exposes
	/// the tag.
	/// </summary>
	Object ExportOptionsBase.__n7589f4a1233c17e2726c42bf()
	{
		return this.GetTag();
	}

	Byte[] ExportOptionsBase.__n426907fa3028657de627d25c()
	{
		return this.GetPayload();
	}

	Boolean ExportOptionsBase.__n6252ae4d17893dde08eae7ff()
	{
		return this.GetIsEnabled();
	}

	Int32 ExportOptionsBase.__ncd0e706d02f68beccc000bde()
	{
		return this.GetLevel();
	}

	Double ExportOptionsBase.__nd49a0d5d5d48392a5eccfea2()
	{
		return this.GetMinX();
	}

	Double ExportOptionsBase.__nc06136abeadf904a4a782140()
	{
		return this.GetMinY();
	}

	Boolean ExportOptionsBase.__nbfd6c3d51d0af468624848a9()
	{
		return this.GetIsHeader();
	}

	Boolean ExportOptionsBase.__ncdae92b6b6ed2d392255b749()
	{
		return this.GetIsFooter();
	}

	Int32 ExportOptionsBase.__nbec12a12193c9032d8fa4772()
	{
		return this.GetFirstRow();
	}

	Int32 ExportOptionsBase.__n9882999481c40ad62599707d()
	{
		return this.GetLastRow();
	}

	/// <summary>
	/// The only member that converts: the PageFillOrder value goes out as its underlying integer,
	/// so an enum member whose value is 2 is returned as 2.
	/// </summary>
	Int32 ExportOptionsBase.__n6cf1219219fa356ce653a9a9()
	{
		return (Int32)this.GetAlignment();
	}

	/// <summary>
	/// The nullable passes through, so a null parent ID reaches callers as null.
	/// </summary>
	Int32? ExportOptionsBase.__ne81dbf6f7c42e89517525b74()
	{
		return this.GetParentId();
	}

	public Int32? GetParentId()
	{
		return parentId;
	}

	public void SetParentId(Int32? value)
	{
		parentId = value;
	}
}
