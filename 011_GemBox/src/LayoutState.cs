/// <summary>
/// Mutable holder of an enabled flag, a signed-byte level and an unsigned code. Each has a plain
/// getter and setter, and all start at false or zero.
/// </summary>
internal sealed class LayoutState {
    private bool enabled;
    private sbyte level;
    private uint code;

    public LayoutState() {
    }

    public bool GetEnabled() => enabled;
    public void SetEnabled(bool value) => enabled = value;
    public sbyte GetLevel() => level;
    public void SetLevel(sbyte value) => level = value;
    public uint GetCode() => code;
    public void SetCode(uint value) => code = value;
}
