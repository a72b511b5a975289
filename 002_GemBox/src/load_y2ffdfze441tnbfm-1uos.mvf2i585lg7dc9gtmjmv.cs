/// <summary>
/// Adds nothing to RotatableGrid; width, height and the byte value go straight to the base
/// constructor.
/// </summary>
internal sealed class PackedSample : RotatableGrid {
    public PackedSample(int width, int height, byte value) : base(width, height, value) {
    }
}
