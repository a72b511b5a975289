/// <summary>
/// Integer metric queries plus an emptiness check, and IsWithin, which tests a value against start
/// and end bounds.
/// </summary>
internal interface IDeviceContext
{
    int Ascent();
    int Descent();
    int LineGap();
    int Leading();
    int Kerning();
    int Tracking();
    int Baseline();
    int Offset();
    int Stride();
    int Length();
    bool IsEmpty();
    bool IsWithin(int value, int start, int end);
}
