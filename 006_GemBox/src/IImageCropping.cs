/*
 * Cached resource exposing a crop box, bitmap effects, an optional alpha value and a snapshot
 * object.
 */
using GemBox.Drawing.Imaging;

internal interface IImageCropping : CachedResource
{
	object? Snapshot();

	BoundingBox6 Crop { get; }

	BitmapEffects GetEffects();

	int? GetAlpha();
}
