/*
 * Holds mutable settings as plain get and set pairs with no validation, so no setter affects any
 * other field. ComputeCombinedMargin is the only derived value. Every field starts false, zero or
 * at its type default, except the enabled flag, which starts true, and the scale factor, which
 * starts at 1.
 */
using System;

internal sealed class ConversionOptions {
	private VerticalAlignment4 m_brush;
	private TextDirection2 m_pen;
	private EdgeInsets m_margin;
	private Nullable<EdgeInsets> m_optional_margin;
	private bool m_is_visible;
	private bool m_is_locked;
	private bool m_is_clipped;
	private bool m_is_filled;
	private bool m_is_stroked;
	private bool m_is_smoothed;
	private bool m_is_hidden;
	private bool m_is_rotated;
	private double m_angle;
	private bool m_is_selected;
	private bool m_is_enabled = true;
	/// <summary>
	/// SetScaleFactor accepts any int, including zero or negative values.
	/// </summary>
	private int m_scale_factor = 1;

	public ConversionOptions() {
	}

	public VerticalAlignment4 GetBrush() => m_brush;

	public void SetBrush(VerticalAlignment4 a) => m_brush = a;

	public TextDirection2 GetPen() => m_pen;

	public void SetPen(TextDirection2 a) => m_pen = a;

	public EdgeInsets GetMargin() => m_margin;

	public void SetMargin(EdgeInsets a) => m_margin = a;

	public Nullable<EdgeInsets> GetOptionalMargin() => m_optional_margin;

	public void SetOptionalMargin(Nullable<EdgeInsets> a) => m_optional_margin = a;

	/// <summary>
	/// When an optional margin is present, it is added to the base margin side by side. Base (1, 2,
	/// 3, 4) plus optional (1, 1, 1, 1), in left, top, right, bottom order, gives (2, 3, 4, 5).
	/// Without one, the base margin is returned as is.
	/// </summary>
	public EdgeInsets ComputeCombinedMargin() {
		if (GetOptionalMargin().HasValue) {
			EdgeInsets margin = GetMargin();
			EdgeInsets optional = GetOptionalMargin().GetValueOrDefault();
			return new EdgeInsets(
				margin.GetLeft() + optional.GetLeft(),
				margin.GetTop() + optional.GetTop(),
				margin.GetRight() + optional.GetRight(),
				margin.GetBottom() + optional.GetBottom());
		}
		return GetMargin();
	}

	public bool GetIsVisible() => m_is_visible;

	public void SetIsVisible(bool a) => m_is_visible = a;

	public bool GetIsLocked() => m_is_locked;

	public void SetIsLocked(bool a) => m_is_locked = a;

	public bool GetIsClipped() => m_is_clipped;

	public void SetIsClipped(bool a) => m_is_clipped = a;

	public bool GetIsFilled() => m_is_filled;

	public void SetIsFilled(bool a) => m_is_filled = a;

	public bool GetIsStroked() => m_is_stroked;

	public void SetIsStroked(bool a) => m_is_stroked = a;

	public bool GetIsSmoothed() => m_is_smoothed;

	public void SetIsSmoothed(bool a) => m_is_smoothed = a;

	public bool GetIsEnabled() => m_is_enabled;

	public void SetIsEnabled(bool a) => m_is_enabled = a;

	public bool GetIsHidden() => m_is_hidden;

	public void SetIsHidden(bool a) => m_is_hidden = a;

	public bool GetIsRotated() => m_is_rotated;

	public void SetIsRotated(bool a) => m_is_rotated = a;

	public int GetScaleFactor() => m_scale_factor;

	public void SetScaleFactor(int a) => m_scale_factor = a;

	public double GetAngle() => m_angle;

	public void SetAngle(double a) => m_angle = a;

	public bool GetIsSelected() => m_is_selected;

	public void SetIsSelected(bool a) => m_is_selected = a;
}
