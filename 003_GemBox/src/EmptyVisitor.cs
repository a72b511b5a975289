/// <summary>
/// Post-write step that writes nothing.
/// </summary>
internal sealed class EmptyVisitor : ShadingDescriptor, IPostWriter {

    public EmptyVisitor() {
    }

    public void Visit(BinaryWriter2 settings) {
    }
}
