/// <summary>
/// Stores the settings of a fill (label, kind, angle, scale, spacing, two colors and two flags) as
/// get/set pairs and chooses a renderer for them. The renderer choice depends only on the kind and
/// passes this instance to the renderer it creates.
/// </summary>
internal sealed class FillStyle : LayoutElement {
	private string label;
	private cd kind;
	private double angle;
	private double scale;
	private int spacing;
	private ecq primaryColor;
	private ecq secondaryColor;
	private bool visible;
	private bool enabled;

	public FillStyle() {
		// Scale is the only numeric field given a non-zero start value; angle and spacing keep
		// zero, the label stays null and both flags stay false until set.
		scale = 100.0;
		primaryColor = new ecq((byte)byte.MaxValue, (byte)0, (byte)0, (byte)0);
		secondaryColor = new ecq((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)byte.MaxValue, (byte)byte.MaxValue);
	}

	public string GetLabel() {
		return label;
	}

	public void SetLabel(string value) {
		label = value;
	}

	public cd GetKind() {
		return kind;
	}

	public void SetKind(cd value) {
		kind = value;
	}

	public double GetAngle() {
		return angle;
	}

	public void SetAngle(double value) {
		angle = value;
	}

	public double GetScale() {
		return scale;
	}

	public void SetScale(double value) {
		scale = value;
	}

	public int GetSpacing() {
		return spacing;
	}

	public void SetSpacing(int value) {
		spacing = value;
	}

	public ecq GetPrimaryColor() {
		return primaryColor;
	}

	public void SetPrimaryColor(ecq value) {
		primaryColor = value;
	}

	public ecq GetSecondaryColor() {
		return secondaryColor;
	}

	public void SetSecondaryColor(ecq value) {
		secondaryColor = value;
	}

	public bool GetVisible() {
		return visible;
	}

	public void SetVisible(bool value) {
		visible = value;
	}

	public bool GetEnabled() {
		return enabled;
	}

	public void SetEnabled(bool value) {
		enabled = value;
	}

	public override ElementBase __ncb72b1c2caae797378dadd27() {
		// Only cd.QR selects the pattern renderer; every other kind gets the plain one, and each
		// call creates a new renderer.
		if (GetKind() != cd.QR) {
			return new PlainRenderer(this);
		}
		return new PatternRenderer(this);
	}
}
