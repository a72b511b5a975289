/// <summary>
/// Mutable holder that pairs an image reader with a two-dimensional float grid; both start null,
/// and the setters store the references they get without checks.
/// </summary>
internal sealed class TerrainGrid : jsm {
    IImageReader sourceInfo;
    float[,] heightGrid;
    public TerrainGrid() {
    }
    public IImageReader GetSourceInfo() {
        return this.sourceInfo;
    }
    public void SetSourceInfo(IImageReader value) {
        this.sourceInfo = value;
    }
    public float[,] GetHeightGrid() {
        return this.heightGrid;
    }
    public void SetHeightGrid(float[,] value) {
        this.heightGrid = value;
    }
}
