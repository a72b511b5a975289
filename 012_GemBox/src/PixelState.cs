/// <summary>
/// Holds an intensity, a mode and three two-element int arrays. The getters return the arrays
/// themselves, so callers modify them in place. SetIntensity passes the value with bounds 0 and 255
/// to Guard.hnx before storing it; the mode is stored unchecked.
/// </summary>
internal sealed class PixelState
{
    private int intensity;
    private int mode;
    private readonly int[] bufferA = new int[2];
    private readonly int[] bufferB = new int[2];
    private readonly int[] bufferC = new int[2];

    public PixelState()
    {

    } // PixelState()

    public int[] GetBufferA()
        => bufferA;

    public int[] GetBufferB()
        => bufferB;

    public int[] GetBufferC()
        => bufferC;

    public int GetMode()
        => mode;

    public void SetMode(int value)
    {
        mode = value;

    } // SetMode(int)

    public int GetIntensity()
        => intensity;

    public void SetIntensity(int value)
    {
        Guard.hnx(value, 0, 255, StringResources.GetString(1104326882));
        intensity = value;

    } // SetIntensity(int)

} // class PixelState
