/// <summary>
/// Mutable holder of view settings with paired getters and setters and no validation; the nullable
/// fields can also hold no value. Clone makes a shallow MemberwiseClone copy. Every field is a
/// value or an immutable string, so changing a setting on one copy never affects the other.
/// </summary>
internal sealed class ViewOptions : SelfBase<ViewOptions> {
	private bool _enabled;
	private bool? _visible;
	private GemBox.Presentation.DateTimeFormat? _dateFormat;
	private string _title;
	private bool _showPageNumbers;
	private bool _showHeader;
	private string _footer;
	private bool? _landscape;
	private bool _compressed;

	public ViewOptions() {
	}

	public bool GetEnabled() => _enabled;

	public void SetEnabled(bool value) => _enabled = value;

	public bool? GetVisible() => _visible;

	public void SetVisible(bool? value) => _visible = value;

	public GemBox.Presentation.DateTimeFormat? GetDateFormat() => _dateFormat;

	public void SetDateFormat(GemBox.Presentation.DateTimeFormat? value) => _dateFormat = value;

	public string GetTitle() => _title;

	public void SetTitle(string value) => _title = value;

	public bool GetShowPageNumbers() => _showPageNumbers;

	public void SetShowPageNumbers(bool value) => _showPageNumbers = value;

	public bool GetShowHeader() => _showHeader;

	public void SetShowHeader(bool value) => _showHeader = value;

	public string GetFooter() => _footer;

	public void SetFooter(string value) => _footer = value;

	public bool? GetLandscape() => _landscape;

	public void SetLandscape(bool? value) => _landscape = value;

	public bool GetCompressed() => _compressed;

	public void SetCompressed(bool value) => _compressed = value;

	/// <summary>
	/// Copies all nine fields one by one; no field needs deeper copying.
	/// </summary>
	public ViewOptions Clone() => (ViewOptions)MemberwiseClone();
}
