/*
 * ChannelBindings is a plain holder for a header and four side effects, with no validation in its
 * setters. ColorAveraging computes a weighted average of premultiplied colour. Each Accumulate
 * adds colour × alpha × weight to the colour sums, alpha × weight to alphaWeight and weight to
 * weightSum. ToColor divides the colour sums by alphaWeight, which removes the alpha factor.
 * Example: red 255 at alpha 255 and weight 1, plus a transparent sample of weight 1, gives red 255
 * and alpha 255/2 = 127.5, which rounds to 128.
 */
using System.Diagnostics;
internal sealed class ChannelBindings : Paint3
{
private EquatableBase header;
private EffectBase left;
private EffectBase right;
private EffectBase top;
private EffectBase bottom;
public ChannelBindings()
{
}
public EquatableBase GetHeader()
{
return header;
}
public void SetHeader(EquatableBase a)
{
header = a;
}
public EffectBase GetLeft()
{
return left;
}
public void SetLeft(EffectBase a)
{
left = a;
}
public EffectBase GetRight()
{
return right;
}
public void SetRight(EffectBase a)
{
right = a;
}
public EffectBase GetTop()
{
return top;
}
public void SetTop(EffectBase a)
{
top = a;
}
public EffectBase GetBottom()
{
return bottom;
}
public void SetBottom(EffectBase a)
{
bottom = a;
}
}
internal static class ColorAveraging
{
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
internal static void Accumulate(ref ColorAveraging.ColorAccumulator a, float b, float c, float n, float o, float s)
{
float x = o * s;
a.red = a.red + b * x;
a.green = a.green + c * x;
a.blue = a.blue + n * x;
a.alphaWeight = a.alphaWeight + x;
a.weightSum = a.weightSum + s;
}
internal static doo ToColor(ref ColorAveraging.ColorAccumulator a)
{
// Returns transparent black when nothing was added or all of the weight was transparent, which
// avoids dividing by zero.
if (a.weightSum == 0f || a.alphaWeight <= 0f)
{
return new doo((byte)0, (byte)0, (byte)0, (byte)0);
}
// The returned alpha is the summed alpha weight divided by weightSum.
return new doo(ToByte(a.red / a.alphaWeight), ToByte(a.green / a.alphaWeight), ToByte(a.blue / a.alphaWeight), ToByte(a.alphaWeight / a.weightSum));
}
private static byte ToByte(float a)
{
// Adding 0.5 before truncating rounds halves up, so 127.5 becomes 128; results outside 0–255 are
// clamped.
a = a + 0.5f;
if (a < 0f)
{
return 0;
}
if (a > 255f)
{
return byte.MaxValue;
}
return (byte)a;
}
internal struct ColorAccumulator
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal float red;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal float green;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal float blue;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal float alphaWeight;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal float weightSum;
}
}
