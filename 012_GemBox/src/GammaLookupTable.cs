/*
 * Builds a table of b+1 shorts by sampling a curve at b+1 points and encoding each sample with the
 * sRGB transfer function scaled to 0–255, minus the offset c. The constants are the sRGB constants
 * times 255: 3294.6 = 12.92 × 255, 269.025 = 1.055 × 255 and 14.025 = 0.055 × 255. Apply copies
 * the source geometry to the target, grows the target array if it is too small, and maps each
 * sample through the table with its index clamped to 0..maxIndex.
 */
using System;
using System.Linq;
using System.Text;
internal sealed class GammaLookupTable
{
private short[] table;
private int maxIndex;
private dpe curve;
public GammaLookupTable(SampleEntry a, int b, int c)
{
if (a.__nda8fb3be6dd6e928d398ea15() != 0)
{
throw new System.ArgumentException(StringResources.GetString(1104311246));
}
maxIndex = b;
table = new short[b + 1];
curve = dpe.ahms(a.kpn[0], b + 1);
int n = 0;
// The linear branch is used only while samples stay at or below 0.0031308; once one exceeds it,
// all later samples use the power branch. For example, 0.002 gives floor(6.5892 + 0.5) = 7, and
// 1.0 gives floor(255 + 0.5) = 255, each then minus c.
for (; n <= b && curve.ahmr[n] <= 0.0031308; n++)
{
table[n] = (short)(System.Math.Floor(LinearScale * curve.ahmr[n] + 0.5) - c);
}
for (; n <= b; n++)
{
table[n] = (short)(System.Math.Floor(269.025 * System.Math.Pow(curve.ahmr[n], 0.4166666666666667) - 14.025 + 0.5) - c);
}
}
private static readonly string newLine = System.Environment.NewLine;
public static readonly double LinearScale = 3294.6;
public override string ToString()
{
System.Text.StringBuilder c = new System.Text.StringBuilder(StringResources.GetString(1104311054));
System.Text.StringBuilder a = new System.Text.StringBuilder(StringResources.GetString(1104307869));
a.Append(newLine).Append(StringResources.GetString(1104311080)).Append(System.Convert.ToString(12.92));
a.Append(newLine).Append(StringResources.GetString(1104311107)).Append(System.Convert.ToString(0.0031308));
a.Append(newLine).Append(StringResources.GetString(1104311080)).Append(System.Convert.ToString(12.92));
a.Append(newLine).Append(StringResources.GetString(1104311141)).Append(System.Convert.ToString(LinearScale));
a.Append(newLine).Append(StringResources.GetString(1104310800)).Append(System.Convert.ToString(0.4166666666666667));
a.Append(newLine).Append(StringResources.GetString(1104310431)).Append(System.Convert.ToString(269.025));
a.Append(newLine).Append(StringResources.GetString(1104310451)).Append(System.Convert.ToString(14.025));
a.Append(newLine).Append(StringResources.GetString(1104310486)).Append(System.Convert.ToString(maxIndex));
a.Append(newLine).Append(StringResources.GetString(1104310478) + table.Length.ToString() + StringResources.GetString(1104310501));
a.Append(newLine).Append(StringResources.GetString(1104310511) + curve.ToString());
c.Append(BoxSource.vjx(StringResources.GetString(1104307869), a));
return c.Append(']').ToString();
}
public void Apply(IntGrid a, IntGrid b)
{
int c;
int n;
int[] o = (int[])a.GetPayload();
int[] s = (int[])b.GetPayload();
if (s == null || s.Length < o.Length)
{
s = new int[o.Length];
b.SetPayload(s);
}
b.Height = a.Height;
b.Width = a.Width;
b.TileSize = a.TileSize;
b.Channels = a.Channels;
b.Samples = a.Samples;
b.Offset = a.Offset;
// Processes TileSize × Channels values starting at index 0, regardless of Offset.
for (c = 0; c < a.TileSize * a.Channels; c++)
{
n = o[c];
if (n < 0)
{
n = 0;
}
else
{
if (n > maxIndex)
{
n = maxIndex;
}
}
s[c] = table[n];
}
}
public void Apply(FloatRectangle a, FloatRectangle b)
{
int c;
int n;
float[] o = (float[])a.GetPayload();
float[] s = (float[])b.GetPayload();
if (s == null || s.Length < o.Length)
{
s = new float[o.Length];
b.SetPayload(s);
b.Height = a.Height;
b.Width = a.Width;
b.TileSize = a.TileSize;
b.Channels = a.Channels;
b.Samples = a.Samples;
b.Offset = a.Offset;
}
for (c = 0; c < a.TileSize * a.Channels; c++)
{
// The cast truncates toward zero, so 3.9 selects entry 3.
n = (int)o[c];
if (n < 0)
{
n = 0;
}
else
{
if (n > maxIndex)
{
n = maxIndex;
}
}
s[c] = table[n];
}
}
}
