/*
 * A drawing surface that stores the flags and objects it was built with and returns them through
 * getters. It also holds mutable render state, a layout and two lookup maps that callers fill. The
 * base is built with the picture cache and two false flags. When the base asks for a drawing
 * context, only an ElementBehavior property produces one: that behavior is remembered as the
 * current drawing, and an ElementDrawingContext aimed at its target is returned.
 */
using System.Collections.Generic;

internal sealed class DrawingSurface : DrawingSurfaceBase
{
	#region fields

	private ExpressionBase clippedImagesPathCache;
	private readonly bool enabled;
	private readonly bool visible;
	private readonly object primary;
	private readonly object secondary;
	private readonly SignatureFlags options;
	private readonly bool optional;
	private ElementBehavior container;
	private RenderState state;
	private AppearanceForm layout;
	private readonly Dictionary<ImageSource2, ColorKeyName> styleMap = new Dictionary<ImageSource2, ColorKeyName>();
	private readonly Dictionary<object, PdfPage> elementMap = new Dictionary<object, PdfPage>();

	#endregion

	public DrawingSurface(bool enabled, bool visible, PictureCache cache, object primary, object secondary, SignatureFlags options, bool optional = false) : base(cache, false, false)
	{
		this.enabled = enabled;
		this.visible = visible;
		this.primary = primary;
		this.secondary = secondary;
		this.options = options;
		this.optional = optional;
	}

	#region methods

	public bool GetEnabled() => enabled;

	public bool GetVisible() => visible;

	public object GetPrimary() => primary;

	public object GetSecondary() => secondary;

	public SignatureFlags GetOptions() => options;

	public bool GetOptional() => optional;

	public ElementBehavior GetDrawing() => container;

	private void SetDrawing(ElementBehavior value) => container = value;

	public RenderState GetState() => state;

	internal void SetState(RenderState value) => state = value;

	public AppearanceForm GetLayout() => layout;

	internal void SetLayout(AppearanceForm value) => layout = value;

	public Dictionary<ImageSource2, ColorKeyName> GetStyleMap() => styleMap;

	public Dictionary<object, PdfPage> GetElementMap() => elementMap;

	/// <summary>
	/// On the first call this is created through ExpressionBase.ddab and stored in the field, so
	/// every later call returns that same instance.
	/// </summary>
	public ExpressionBase GetHost() => clippedImagesPathCache ?? (clippedImagesPathCache = ExpressionBase.ddab());

	protected override DrawingContext2 CreateDrawingContextCore(object property)
	{
		if (property is ElementBehavior behavior)
		{
			SetDrawing(behavior);
			return new ElementDrawingContext(behavior.GetTarget(), this, null);
		}

		// Any other property type, null included, gives no context and leaves the stored drawing
		// unchanged.
		return null;
	}

	#endregion
}
