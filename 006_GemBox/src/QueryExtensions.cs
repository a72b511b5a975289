/*
 * Rotates a Canvas2 by the given PageRotation and then applies the LayoutDirection to the rotated
 * canvas, so the rotation always happens first.
 */
using System.Numerics;

internal static class QueryExtensions
{
	public static Canvas2 ResolveWith(this Canvas2 canvas, PageRotation rotation, LayoutDirection direction) {
		return CanvasDirections.Apply(CanvasRotations.Rotate(canvas, rotation), direction);
	}
}
