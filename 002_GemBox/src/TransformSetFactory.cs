/*
 * Builds a TransformSet by passing the primary, secondary and tertiary presets through the
 * presets' Mapper. It also hands that same Mapper to the set.
 */
using System.Runtime.CompilerServices;

sealed class TransformSetFactory {
  public TransformSetFactory () {
  }
  [MethodImpl (MethodImplOptions.AggressiveInlining)]
  public TransformSet CreateTransformSet (in RenderModePresets presets) {
    return new TransformSet (presets.Mapper.Map (presets.Primary), presets.Mapper.Map (presets.Secondary), presets.Mapper.Map (presets.Tertiary), presets.Mapper);
  }
}
