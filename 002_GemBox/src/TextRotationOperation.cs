/*
 * Rotates text to follow a scalable source, such as a path. Options that already implement
 * IScalableFontSource are used directly. Any other options are wrapped in a CompositePath with one
 * entry. Render applies the transform and always returns true.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

sealed class TextRotationOperation : TransformHost {
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  readonly IScalableFontSource source;
  public TextRotationOperation (DrawOptions options) {
    IScalableFontSource scalable = (object)options as IScalableFontSource;
    if (scalable != null) {
      source = scalable;
      return;
    }
    source = new CompositePath (new DrawOptions[] {options});
  }
  protected override bool Render (in Rect2 bounds, in Paint paint) {
    ApplyRotation (in bounds);
    return true;
  }
  [MethodImpl (MethodImplOptions.AggressiveInlining)]
  void ApplyRotation (in Rect2 bounds) {
    // Half the box width, used so that the box's horizontal centre sits on the sampled point.
    System.Numerics.Vector2 vector2 = new System.Numerics.Vector2 (bounds.GetWidth () * 0.5f, 0f);
    // For example, a box at position 100 with width 10 samples the source at 105.
    GlyphPosition2 position = source.Scale (bounds.GetPosition () + vector2.X);
    // First translates the box so its centre and baseline land on the sampled point. It then
    // rotates about that point by the sampled angle minus π, which turns the glyph by a half turn
    // relative to the source direction.
    System.Numerics.Matrix3x2 matrix = System.Numerics.Matrix3x2.CreateTranslation ((System.Numerics.Vector2)position.Point - bounds.GetOrigin () - vector2 + new System.Numerics.Vector2 (0f, bounds.GetBaseline ())) * System.Numerics.Matrix3x2.CreateRotation (position.Angle - 3.1415927f, (System.Numerics.Vector2)position.Point);
    GetContext ().ApplyMatrix (matrix);
  }
}
