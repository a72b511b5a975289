/*
 * Contract for a brush whose opacity can be read and set; SetOpacity also returns a float.
 */
using System.Runtime.CompilerServices;

internal interface Brush2
{
    float GetOpacity();

    float SetOpacity(float opacity);
}
