/// <summary>
/// Abstract base holding a Segment3 array with its used count, one visited flag per counted vertex,
/// and a dirty flag, all open to subclasses and assembly code. ResetVisited clears every flag in
/// the visited array. Subclasses decide how nodes over a start to end index range are processed and
/// marked.
/// </summary>
internal abstract class TraversalBase
{
	protected internal Segment3[] vertices;
	protected internal int vertexCount;
	protected internal bool[] visited;
	protected internal bool isDirty;

	public TraversalBase(Segment3[] vertices, int vertexCount) 
	{
		this.vertices = vertices;
		this.vertexCount = vertexCount;
		this.visited = new bool[vertexCount];
	}

	public virtual Segment3[] GetVertices()
	{
		return this.vertices;
	}

	public virtual void ResetVisited()
	{
		for (int index = 0; index < this.vertexCount; index++) 
		{
			this.visited[index] = false;
		}
	}
	
	public abstract bool ProcessNode(IntArray indices, TreeNodeBase node, int start, int end);
	public abstract void MarkNode(TreeNodeBase node, int start, int end);
}
