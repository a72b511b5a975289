/// <summary>
/// Keeps one bound expression value and a set of ChildGroupNode children. BindValue stores a new
/// value and reports whether it differs from the old one, using a comparison that only understands
/// blank, number, string, boolean and error values. Visit pushes this node and then its descendants
/// depth-first into a drawing sink, detaching each child as it goes; with a null sink it only
/// detaches the whole subtree.
/// </summary>
internal abstract class DependencyNode : IRangeProvider {
	/// <summary>
	/// Shared zero-length array; being a public mutable static field, it can be reassigned by any
	/// caller.
	/// </summary>
	public static DependencyNode[] Empty = new DependencyNode[0];
	private ItemHashSet children;
	private Expression boundValue;

	protected DependencyNode() {
		children = new ItemHashSet();
	}

	protected void ClearBinding() {
		boundValue = null;
	}

	public bool BindValue(Expression value) {
		if (value == null) {
			throw new System.ArgumentException(StringTable.GetLabel(-535701642));
		}
		// AreEqual returns false when nothing is bound yet, so the first BindValue always reports
		// a change.
		bool changed = !AreEqual(boundValue, value);
		boundValue = value;
		return changed;
	}

	public Expression GetRange() {
		return boundValue;
	}

	private static bool AreEqual(Expression left, Expression right) {
		if (left == null) {
			return false;
		}
		System.Type type = left.GetType();
		if (type != right.GetType()) {
			return false;
		}
		// The blank value is a single shared instance, so two blanks match only by reference.
		if (object.ReferenceEquals(left, BlankCellValue.Instance)) {
			return object.ReferenceEquals(right, left);
		}
		// Numbers compare as doubles, so rebinding NaN over NaN still reports a change because NaN
		// never equals itself.
		if (type == typeof(NumberValue)) {
			return ((NumberValue)left).ToDouble() == ((NumberValue)right).ToDouble();
		}
		if (type == typeof(StringPtg)) {
			return ((StringPtg)left).GetName().Equals(((StringPtg)right).GetName());
		}
		if (type == typeof(BooleanOperand)) {
			return ((BooleanOperand)left).GetValue() == ((BooleanOperand)right).GetValue();
		}
		if (type == typeof(ErrorValue)) {
			return ((ErrorValue)left).GetCode() == ((ErrorValue)right).GetCode();
		}
		// Any other expression type throws rather than being treated as unequal, so BindValue only
		// accepts those five kinds once a value is bound.
		throw new System.InvalidOperationException(StringTable.GetLabel(-535701875) + type.Name + StringTable.GetLabel(-535621368));
	}

	public void AddChild(ChildGroupNode child) {
		children.Add(child);
	}

	public ChildGroupNode[] GetChildren() {
		return children.ToArray();
	}

	public void RemoveChild(ChildGroupNode child) {
		// Removing a child that is not in the set throws instead of being ignored.
		if (!children.Remove(child)) {
			throw new System.InvalidOperationException(StringTable.GetLabel(-535701844));
		}
	}

	public void Visit(IDrawingCommandSink sink) {
		if (sink == null) {
			// With no sink, the call walks the subtree only to detach it and draws nothing.
			DetachChildren();
			return;
		}
		sink.SetPen(this);
		VisitChildren(sink, 1);
	}

	protected void DetachChildren() {
		foreach (ChildGroupNode child in GetChildren()) {
			child.Detach();
			child.DetachChildren();
		}
	}

	protected void VisitChildren(IDrawingCommandSink sink, int level) {
		ChildGroupNode[] nodes = GetChildren();
		// The sink receives the whole child array before the per-child calls, so it knows all
		// siblings up front.
		sink.SetPens(nodes);
		for (int i = 0; i < nodes.Length; i++) {
			ChildGroupNode child = nodes[i];
			sink.EnterChild(child, level);
			child.Detach();
			// Depth grows by one per level: Visit starts children at 1, so grandchildren are
			// entered at 2.
			child.VisitChildren(sink, level + 1);
		}
	}
}
