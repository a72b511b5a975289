/// <summary>
/// Abstract visitor whose subclasses handle one IContentBox per Visit call.
/// </summary>
internal abstract class NodeVisitor {
	
	public abstract void Visit(IContentBox box);
	
}
