/// <summary>
/// Holds two ReferenceItem slots and a flag; construction fills only primary and starts active.
/// </summary>
internal sealed class DualReference {
    public ReferenceItem primary;
    public ReferenceItem secondary;
    public bool isActive;

    public DualReference(ReferenceItem matrix) {
        primary = matrix;
        secondary = null;
        isActive = true;
    }
}
