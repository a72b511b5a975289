/*
 * Image source that applies its options to a drawing context within a clip region.
 */
using System.Runtime.CompilerServices;

internal interface IOptionsApplier : ImageSource
{
    void ApplyOptions(DrawingContext2 context, ClipRegion clip);
}
