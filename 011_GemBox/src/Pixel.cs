/// <summary>
/// Mutable record holding bounds MinX, MinY, MaxX and MaxY, plus weight, a closed flag, stride,
/// flags, tolerance and an optional Samples array, alongside the Width, Height and Depth it
/// inherits. Its only logic is ToString, which writes every field after a StringTable label in a
/// fixed order. Only when Samples is not null does it append each sample behind a separator,
/// between opening and closing strings.
/// </summary>
internal sealed class Pixel : PixelBase {
    public int MinX;
    public int MinY;
    public int MaxX;
    public int MaxY;
    public int Weight;
    public bool IsClosed;
    public int Stride;
    public int Flags;
    public int Tolerance;
    public int[] Samples;
    public Pixel() {
    }
    public override string ToString() {
        string text = StringTable.GetString(-1060652107) + Width.ToString() + StringTable.GetString(-1060705800) + Height.ToString() + StringTable.GetString(-1060652130) + Depth.ToString() + StringTable.GetString(-1060652144) + Weight.ToString() + StringTable.GetString(-1060652035) + Tolerance.ToString() + StringTable.GetString(-1060652084) + Stride.ToString() + StringTable.GetString(-1060652073) + IsClosed.ToString() + StringTable.GetString(-1060652229) + MinX.ToString() + StringTable.GetString(-1060652280) + MinY.ToString() + StringTable.GetString(-1060652259) + MaxX.ToString() + StringTable.GetString(-1060652272) + MaxY.ToString() + StringTable.GetString(-1060652181) + Flags.ToString();
        if (Samples != null) {
            text += StringTable.GetString(-1060652165);
            for (int index = 0; index < Samples.Length; index++) {
                text = text + StringTable.GetString(-1060707010) + Samples[index].ToString();
            }
            text += StringTable.GetString(-1060652212);
        }
        return text;
    }
}
