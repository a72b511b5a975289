/*
 * Holds the positioning and appearance settings of a floating table as get/set pairs, with value
 * equality and cloning. Only the horizontal and vertical offsets are changed on the way in, by
 * NormalizeDxa; every other setter stores its value as given. Equals and GetHashCode cover every
 * setting except the fill color and the border, so two instances that differ only in those compare
 * equal. A new instance starts with column span 1, height rule Auto and description "TableNormal",
 * and every other setting at zero or null.
 */
using System;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class FloatingTableProperties
{
	private int _horizontalOffset;
	private int _verticalOffset;
	private int _leftDistance;
	private int _rightDistance;
	private HorizontalPositionAnchor? _horizontalAnchor;
	private HorizontalPositionType? _horizontalPosition;
	private int _topDistance;
	private TableRowHeightRule _heightRule;
	private VerticalPositionAnchor? _verticalAnchor;
	private VerticalPositionType? _verticalPosition;
	private int _bottomDistance;
	private int _columnSpan;
	private string _title;
	private string _description;
	private bool? _allowOverlap;
	private Color? _fillColor;
	private SingleBorder? _border;

	public FloatingTableProperties()
	{
		// These defaults are written through the setters, so Clone can overwrite each of them in
		// the same way.
		SetColumnSpan(1);
		SetHeightRule(TableRowHeightRule.Auto);
		SetDescription("TableNormal");
	}

	public int GetLeftDistance()
	{
		return _leftDistance;
	}

	public void SetLeftDistance(int value)
	{
		_leftDistance = value;
	}

	public int GetRightDistance()
	{
		return _rightDistance;
	}

	public void SetRightDistance(int value)
	{
		_rightDistance = value;
	}

	public int GetHorizontalOffset()
	{
		return _horizontalOffset;
	}

	public void SetHorizontalOffset(int value)
	{
		// Negative offsets are folded into the non-negative range; see NormalizeDxa.
		_horizontalOffset = NormalizeDxa(value);
	}

	public int GetVerticalOffset()
	{
		return _verticalOffset;
	}

	public void SetVerticalOffset(int value)
	{
		_verticalOffset = NormalizeDxa(value);
	}

	public HorizontalPositionAnchor? GetHorizontalAnchor()
	{
		return _horizontalAnchor;
	}

	public void SetHorizontalAnchor(HorizontalPositionAnchor? value)
	{
		_horizontalAnchor = value;
	}

	public HorizontalPositionType? GetHorizontalPosition()
	{
		return _horizontalPosition;
	}

	public void SetHorizontalPosition(HorizontalPositionType? value)
	{
		_horizontalPosition = value;
	}

	public int GetTopDistance()
	{
		return _topDistance;
	}

	public void SetTopDistance(int value)
	{
		_topDistance = value;
	}

	public TableRowHeightRule GetHeightRule()
	{
		return _heightRule;
	}

	public void SetHeightRule(TableRowHeightRule value)
	{
		_heightRule = value;
	}

	public VerticalPositionAnchor? GetVerticalAnchor()
	{
		return _verticalAnchor;
	}

	public void SetVerticalAnchor(VerticalPositionAnchor? value)
	{
		_verticalAnchor = value;
	}

	public VerticalPositionType? GetVerticalPosition()
	{
		return _verticalPosition;
	}

	public void SetVerticalPosition(VerticalPositionType? value)
	{
		_verticalPosition = value;
	}

	public int GetBottomDistance()
	{
		return _bottomDistance;
	}

	public void SetBottomDistance(int value)
	{
		_bottomDistance = value;
	}

	public int GetColumnSpan()
	{
		return _columnSpan;
	}

	public void SetColumnSpan(int value)
	{
		_columnSpan = value;
	}

	public string GetTitle()
	{
		return _title;
	}

	public void SetTitle(string value)
	{
		_title = value;
	}

	public string GetDescription()
	{
		return _description;
	}

	public void SetDescription(string value)
	{
		_description = value;
	}

	public bool? GetAllowOverlap()
	{
		return _allowOverlap;
	}

	public void SetAllowOverlap(bool? value)
	{
		_allowOverlap = value;
	}

	public Color? GetFillColor()
	{
		return _fillColor;
	}

	public void SetFillColor(Color? value)
	{
		_fillColor = value;
	}

	public SingleBorder? GetBorder()
	{
		return _border;
	}

	public void SetBorder(SingleBorder? value)
	{
		_border = value;
	}

	/// <summary>
	/// Copies go through the setters, so the constructor's defaults are replaced. Offsets pass
	/// through NormalizeDxa again but are already non-negative, so they stay the same. The color
	/// and border are nullable value types and are copied by value.
	/// </summary>
	public FloatingTableProperties Clone()
	{
		FloatingTableProperties properties = new FloatingTableProperties();
		properties.SetLeftDistance(GetLeftDistance());
		properties.SetRightDistance(GetRightDistance());
		properties.SetHorizontalOffset(GetHorizontalOffset());
		properties.SetVerticalOffset(GetVerticalOffset());
		properties.SetHorizontalAnchor(GetHorizontalAnchor());
		properties.SetHorizontalPosition(GetHorizontalPosition());
		properties.SetTopDistance(GetTopDistance());
		properties.SetHeightRule(GetHeightRule());
		properties.SetVerticalAnchor(GetVerticalAnchor());
		properties.SetVerticalPosition(GetVerticalPosition());
		properties.SetBottomDistance(GetBottomDistance());
		properties.SetColumnSpan(GetColumnSpan());
		properties.SetTitle(GetTitle());
		properties.SetDescription(GetDescription());
		properties.SetAllowOverlap(GetAllowOverlap());
		properties.SetFillColor(GetFillColor());
		properties.SetBorder(GetBorder());
		return properties;
	}

	/// <summary>
	/// Example: -100 becomes 32768 - 100 = 32668. -40000 gives -40000 % 32768 = -7232, which
	/// becomes 25536. -32768 becomes exactly 32768. Non-negative values, including those above
	/// 32768, pass through unchanged.
	/// </summary>
	private static int NormalizeDxa(int twips)
	{
		return twips < 0
			? 32 * 1024 + twips % (32 * 1024)
			: twips;
	}

	/// <summary>
	/// The anchors are hashed through GetValueOrDefault, so null hashes like the enum's zero value.
	/// Equals still tells the two apart.
	/// </summary>
	public override int GetHashCode()
	{
		HashBuilder hashCode = default(HashBuilder);
		int value = GetLeftDistance();
		hashCode.bocq(value.GetHashCode());
		value = GetRightDistance();
		hashCode.bocq(value.GetHashCode());
		value = GetHorizontalOffset();
		hashCode.bocq(value.GetHashCode());
		value = GetVerticalOffset();
		hashCode.bocq(value.GetHashCode());
		hashCode.bocq((int) GetHorizontalAnchor().GetValueOrDefault());
		hashCode.bocq(GetHorizontalPosition().GetHashCode());
		value = GetTopDistance();
		hashCode.bocq(value.GetHashCode());
		hashCode.bocq((int) GetHeightRule());
		hashCode.bocq((int) GetVerticalAnchor().GetValueOrDefault());
		hashCode.bocq(GetVerticalPosition().GetHashCode());
		value = GetBottomDistance();
		hashCode.bocq(value.GetHashCode());
		value = GetColumnSpan();
		hashCode.bocq(value.GetHashCode());
		hashCode.bocq(GetTitle()?.GetHashCode());
		hashCode.bocq(GetDescription()?.GetHashCode());
		hashCode.bocq(GetAllowOverlap().GetHashCode());
		return (int) hashCode;
	}

	/// <summary>
	/// Returns false for null or for any other type. Nullable settings use lifted ==, so null only
	/// equals null. Title and description compare ordinally, ignoring case.
	/// </summary>
	public override bool Equals(object obj)
	{
		FloatingTableProperties other = obj as FloatingTableProperties;
		return other != null
			&& GetLeftDistance() == other.GetLeftDistance()
			&& GetRightDistance() == other.GetRightDistance()
			&& GetHorizontalOffset() == other.GetHorizontalOffset()
			&& GetVerticalOffset() == other.GetVerticalOffset()
			&& GetHorizontalAnchor() == other.GetHorizontalAnchor()
			&& GetHorizontalPosition() == other.GetHorizontalPosition()
			&& GetTopDistance() == other.GetTopDistance()
			&& GetHeightRule() == other.GetHeightRule()
			&& GetVerticalAnchor() == other.GetVerticalAnchor()
			&& GetVerticalPosition() == other.GetVerticalPosition()
			&& GetBottomDistance() == other.GetBottomDistance()
			&& GetColumnSpan() == other.GetColumnSpan()
			&& string.Equals(GetTitle(), other.GetTitle(), StringComparison.OrdinalIgnoreCase)
			&& string.Equals(GetDescription(), other.GetDescription(), StringComparison.OrdinalIgnoreCase)
			&& GetAllowOverlap() == other.GetAllowOverlap();
	}
}
