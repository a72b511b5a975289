/// <summary>
/// Mutable set of rendering options: alignment, direction, bounds, an optional offset, several
/// flags, zoom and scale. Setters store values without validation. Only enabled (true) and zoom (1)
/// start at non-default values, and the offset starts null.
/// </summary>
internal sealed class RenderOptions4 {
	private VerticalAlignmentKind document;
	private TextDirection4 viewport;
	private AnchorLayer bounds;
	/// <summary>
	/// Nullable, so having no offset is distinct from a zero offset.
	/// </summary>
	private AnchorLayer? offset;
	private bool hidden;
	private bool locked;
	private bool selected;
	private bool dirty;
	private bool frozen;
	private bool pinned;
	private bool active;
	private bool tracked;
	/// <summary>
	/// Starts at 0, unlike zoom.
	/// </summary>
	private double scale;
	private bool ready;
	private bool enabled = true;
	private int zoom = 1;
	public RenderOptions4() {
	}
	public VerticalAlignmentKind GetDocument() => document;
	public void SetDocument(VerticalAlignmentKind value) {
		document =  value;
	}
	public TextDirection4 GetViewport() => viewport;
	public void SetViewport(TextDirection4 value) {
		viewport =  value;
	}
	public AnchorLayer GetBounds() => bounds;
	public void SetBounds(AnchorLayer value) {
		bounds =  value;
	}
	public AnchorLayer? GetOffset() => offset;
	public void SetOffset(AnchorLayer? value) {
		offset =  value;
	}
	/// <summary>
	/// Adds the offset to the bounds one component at a time, so (10, 20, 30, 40) plus (1, 2, 3, 4)
	/// gives (11, 22, 33, 44). Without an offset, the bounds come back as stored.
	/// </summary>
	public AnchorLayer GetCombinedBounds() {
		if (GetOffset().HasValue) {
			AnchorLayer baseBounds = GetBounds();
			AnchorLayer delta = GetOffset().GetValueOrDefault();
			return new AnchorLayer(baseBounds.spd() + delta.spd(), baseBounds.sph() + delta.sph(), baseBounds.spf() + delta.spf(), baseBounds.spj() + delta.spj());
		}
		return GetBounds();
	}
	public bool GetHidden() => hidden;
	public void SetHidden(bool value) {
		hidden = value;
	}
	public bool GetLocked() => locked;
	public void SetLocked(bool value) {
		locked = value;
	}
	public bool GetSelected() => selected;
	public void SetSelected(bool value) {
		selected = value;
	}
	public bool GetDirty() => dirty;
	public void SetDirty(bool value) {
		dirty = value;
	}
	public bool GetFrozen() => frozen;
	public void SetFrozen(bool value) {
		frozen = value;
	}
	public bool GetPinned() => pinned;
	public void SetPinned(bool value) {
		pinned = value;
	}
	public bool GetEnabled() => enabled;
	public void SetEnabled(bool value) {
		enabled = value;
	}
	public bool GetActive() => active;
	public void SetActive(bool value) {
		active = value;
	}
	public bool GetTracked() => tracked;
	public void SetTracked(bool value) {
		tracked = value;
	}
	public int GetZoom() => zoom;
	/// <summary>
	/// Accepts any int, including 0 or a negative value.
	/// </summary>
	public void SetZoom(int value) {
		zoom = value;
	}
	public double GetScale() => scale;
	public void SetScale(double value) {
		scale = value;
	}
	public bool GetReady() => ready;
	public void SetReady(bool value) {
		ready = value;
	}
}
