/*
 * A decoration effect built from a brush, or from a colour-space instance, with a tint and a float
 * array. Equality also requires the other effect to be a DashedStroke. Drawing is handed to
 * BrushRenderer along with the stored state.
 */
using System;
using System.Numerics;
using SkiaSharp;

internal sealed class DashedStroke : DecorationEffect {
	/// <summary>
	/// The brush-only overload fixes the tint at 1.
	/// </summary>
	public DashedStroke(Brush2 colorSpace, float[] value) : base((Equatable)new BrushWrapper(colorSpace), 1, value) { }
	public DashedStroke(Brush2 colorSpace, float tint, float[] value) : base((Equatable)new BrushWrapper(colorSpace), tint, value) { }
	public DashedStroke(Equatable colorSpaceInstance, float tint, float[] value) : base(colorSpaceInstance, tint, value) { }
	public DashedStroke(StrokeStyle2 patternAsCs) : base(patternAsCs) { }

	public override bool Equals(DecorationEffect other) => other is DashedStroke && base.Equals(other);

	public override DrawOptions ApplyTransform(DrawOptions tintTransform, float parentAlpha, Matrix3x2 matrix) => BrushRenderer.baaz(tintTransform, parentAlpha, matrix, bquy, aulw(), aulx(), auly());
}
