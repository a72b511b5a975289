/*
 * Pairs a fill brush with a scale factor. ComputeFill scales the size before asking the brush and
 * returns a default rectangle when there is no brush. DrawWithBrush passes through unscaled and
 * needs a brush to be present.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct ScaledShading {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float scale;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FillBrush brush;
	internal ScaledShading(FillBrush brush, float scale) {
		this.brush = brush;
		this.scale = scale;
	}
	public FillBrush GetBrush() => brush;
	public RectF ComputeFill(TextDirection2 direction, System.Numerics.Vector2 origin, float size) => GetBrush()?.ComputeFill(direction, origin, scale * size) ?? default;
	internal void DrawWithBrush(TextTarget target, System.Numerics.Vector2 start, System.Numerics.Vector2 end, TextDirection2 direction, IFontSource2 fontSource) => GetBrush().Draw(target, start, end, direction, fontSource);
}
