/*
 * Extends a brush with a method that builds a color stop for a given scale.
 */
using System.Runtime.CompilerServices;

internal interface IScaledProvider : Brush3
{
	ColorStop2 CreateColorSpace(float scale);
}
