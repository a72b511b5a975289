/*
 * BlendModeDrawable draws one ShadingShape inside brush bounds, and ResourceLookup resolves a font
 * for a colour and reports its state through IFormatState. BlendModeDrawable is immutable: its
 * feature flags are computed once from the shading, and WithTransform copies every field with a
 * new matrix. Both draw paths apply the bounds scale, push a layer when boca asks for one, render
 * the shading and pop only the layer they pushed. ResourceLookup keeps the colour, font and
 * not-loaded flag from its latest Resolve call, and the IFormatState members read or overwrite
 * those same fields.
 */
using System;
using System.Numerics;

internal sealed class BlendModeDrawable : TransformedDrawable, IEquatable<BlendModeDrawable> {
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly ShadingShape shadingShape;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly BoundsRect brushBounds;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly DrawingSession rotatedSession;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly DrawingContextBase vectorContext;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly RenderFlags flags;

/// <summary>
/// Computes the feature flags from the shading and starts with a default, all-zero transform.
/// </summary>
public BlendModeDrawable(ShadingShape shading, BoundsRect brush, DrawingSession rotatedBounds, DrawingContextBase rotatedAndScaledVectorBounds)
: this(shading, brush, rotatedBounds, rotatedAndScaledVectorBounds, GetFeatureFlags(shading), default) { }

private BlendModeDrawable(ShadingShape shading, BoundsRect brush, DrawingSession rotatedBounds, DrawingContextBase rotatedAndScaledVectorBounds,
RenderFlags featureBitFlags, Matrix3x2 transform)
: base(transform) {
shadingShape = shading;
brushBounds = brush;
rotatedSession = rotatedBounds;
vectorContext = rotatedAndScaledVectorBounds;
flags = featureBitFlags;
}

/// <summary>
/// Always includes HasRasterizedShading. HasNonDefaultBlendMode is added only when GetHitTestInfo
/// returns true and its hasBlendMode output is also true.
/// </summary>
private static RenderFlags GetFeatureFlags(ShadingShape shading) {
RenderFlags bitFlags = RenderFlags.HasRasterizedShading;
if (shading.GetHitTestInfo(out _, out _, out _, out bool hasBlendMode, out _, out _) & hasBlendMode)
bitFlags |= RenderFlags.HasNonDefaultBlendMode;
return bitFlags;
}

/// <summary>
/// Returns the flags fixed at construction; no drawing happens here.
/// </summary>
public override RenderFlags CreateDrawable() => flags;

/// <summary>
/// Keeps the shading, bounds, session, context and already computed flags, so the flags are not
/// recomputed for the copy.
/// </summary>
public override TransformedDrawable WithTransform(Matrix3x2 transform) =>
new BlendModeDrawable(shadingShape, brushBounds, rotatedSession, vectorContext, flags, transform);

public override PageSize Size => brushBounds.ytw().bzcf();

/// <summary>
/// Builds a new RenderContext3 for each call from the brush bounds, target, session and vector
/// context. The layer is popped only when boca reported pushing one, which keeps push and pop
/// balanced on the target.
/// </summary>
public override void Draw(RenderTarget context) {
var renderContext = new RenderContext3(brushBounds.ytv(), context, rotatedSession, vectorContext, null, akcl);
Bounds3 scale = brushBounds.ytl(brushBounds.ytv());
renderContext.bocw(in scale);
bool pushed = renderContext.boca(shadingShape);
renderContext.bocm(shadingShape, false, true, true);
if (pushed) context.PopLayer();
}

/// <summary>
/// Same sequence as Draw, but on the caller's pdfContext, with false as the last bocm argument, and
/// popping on wpfContext.
/// </summary>
public override void Draw2(RenderContext3 pdfContext, RenderTarget wpfContext, Bounds3 canvasScale, Bounds3 dpiScale,
 AxisDirection? renderingIntent) {
Bounds3 scale = brushBounds.ytl(brushBounds.ytv());
pdfContext.bocw(in scale);
bool pushed = pdfContext.boca(shadingShape);
pdfContext.bocm(shadingShape, false, true, false);
if (pushed) wpfContext.PopLayer();
}

public override bool Equals(DrawableSource other) => other is BlendModeDrawable obj && Equals(obj);

/// <summary>
/// The shading's axge and Properties are compared by reference, the brush bounds with ==, and the
/// transform through GetRoundedValue.
/// </summary>
public bool Equals(BlendModeDrawable? other) => other is not null && ReferenceEquals(other.shadingShape.axge, shadingShape.axge)
 && ReferenceEquals(other.shadingShape.Properties, shadingShape.Properties) && other.brushBounds == brushBounds && GetRoundedValue() == other.GetRoundedValue();

/// <summary>
/// Combines the same four values that Equals compares, so equal instances hash alike.
/// </summary>
public override int GetHashCode() => HashCode.Combine(shadingShape.axge, shadingShape.Properties, brushBounds, GetRoundedValue());

public override string ToString(string? format, IFormatProvider? formatProvider) =>
String.Format(formatProvider, StringTable.bvwc(-1061139380), shadingShape.axge, brushBounds, akcl);
}

/// <summary>
/// Holds mutable state from the latest Resolve call, so one instance reflects one font lookup at a
/// time.
/// </summary>
internal class ResourceLookup : IFormatState, IEquatable<IFormatState> {
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private FontDescription currentColor;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private FontBase2 currentFont;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private protected bool notLoaded;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
internal readonly ResolvedReference resolvedReference = new();

public ResourceLookup() { }

/// <summary>
/// Records the colour, sets notLoaded when TryResolve fails, and chooses a face by passing the
/// colour to axuq on the resolved font's faces. The outcome is returned and cached in currentFont.
/// </summary>
internal FontBase2 Resolve(ResourceKey key, FontDescription color, out bool notLoadedYet) {
currentColor = color;
notLoadedYet = notLoaded = !resolvedReference.TryResolve(key, out FontDescriptor font);
currentFont = font.Faces().axuq(color);
return currentFont;
}

bool IEquatable<IFormatState>.Equals(IFormatState? other) => EqualityHelper.alwo(this, other);

/// <summary>
/// Exposes the shared ResolvedReference as the font style.
/// </summary>
IStyleRecord IFormatState.GetFontStyle() => resolvedReference;

FontDescription IFormatState.GetFillMode() => currentColor;

/// <summary>
/// This lookup never supplies a line style.
/// </summary>
IStyleRecord? IFormatState.GetLineStyle() => null;

FontBase2 IFormatState.GetFormatKey() => currentFont;

void IFormatState.SetFormatKey(FontBase2 value) => currentFont = value;

/// <summary>
/// Reports the notLoaded flag from the last Resolve or SetEnabled call.
/// </summary>
bool IFormatState.IsEnabled() => notLoaded;

void IFormatState.SetEnabled(bool value) => notLoaded = value;

bool IFormatState.__n13bcbe42ed766ba945b21abd() => false;
}
