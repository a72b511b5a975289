/// <summary>
/// Holds a mutable set of rendering options with defaults of 16 samples, full opacity and enabled.
/// Clone makes an independent copy by sending every value back through the validating setters.
/// </summary>
internal sealed class Anchor : CopyableValue<Anchor>
{
	int sampleCount = 16;
	float opacity = 1.0F;

	bool enabled = true;
	PaletteSource palette;
	CompositingMode profile;

	public Anchor()
	{
	}

	/// <summary>
	/// Copies through the setters, so the copy runs the same range checks again. Palette and
	/// profile are assigned exactly as the source's getters return them.
	/// </summary>
	Anchor(Anchor options) {
		SetProfile(options.GetProfile());
		SetEnabled(options.IsEnabled());
		SetSampleCount(options.GetSampleCount());
		SetOpacity(options.GetOpacity());
		SetPalette(options.GetPalette());
	}

	public bool IsEnabled() {
		return enabled;
	}
	public void SetEnabled(bool value) {
		enabled = value;
	}
	public int GetSampleCount() {
		return sampleCount;
	}
	public void SetSampleCount(int value) {
		// The guard is given a lower bound of 0, so a count of zero is stored along with positive
		// counts.
		Guard.MustBeGreaterThanOrEqualTo(value, 0, ResourceStrings.GetString(-1865285090));
		sampleCount = value;
	}
	public float GetOpacity() {
		return opacity;
	}
	public void SetOpacity(float value) {
		// Opacity is checked against the closed range 0 to 1 before it is stored.
		Guard.InRange(value, 0.0F, 1.0F, ResourceStrings.GetString(-1865285007));
		opacity = value;
	}
	public PaletteSource GetPalette() {
		return palette;
	}
	public void SetPalette(PaletteSource value) {
		palette = value;
	}
	public CompositingMode GetProfile() {
		return profile;
	}
	public void SetProfile(CompositingMode value) {
		profile = value;
	}

	public Anchor Clone() => new Anchor(this);
}
