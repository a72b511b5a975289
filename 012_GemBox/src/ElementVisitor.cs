internal abstract class ElementVisitor {
    public abstract void Visit(IRenderSource source);
}
