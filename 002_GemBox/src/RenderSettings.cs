/// <summary>
/// Holds five mutable rendering options as plain getter and setter pairs. Nothing checks the
/// values, so any int or enum value is stored as given.
/// </summary>
internal sealed class RenderSettings {
    private FilterKind source;
    private bool enabled;
    /// <summary>
    /// Until they are set, the buffer size is 256, the limit 350 and the depth 8, while source and
    /// enabled start at their type defaults.
    /// </summary>
    private int bufferSize = 256;
    private int limit = 350;
    private int depth = 8;
    public RenderSettings() {
    }
    public FilterKind GetSource() {
        return source;
    }
    public void SetSource(FilterKind value) {
        source = value;
    }
    public int GetBufferSize() {
        return bufferSize;
    }
    public void SetBufferSize(int value) {
        bufferSize = value;
    }
    public bool GetEnabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }
    public int GetLimit() {
        return limit;
    }
    public void SetLimit(int value) {
        limit = value;
    }
    public int GetDepth() {
        return depth;
    }
    public void SetDepth(int value) {
        depth = value;
    }
}
