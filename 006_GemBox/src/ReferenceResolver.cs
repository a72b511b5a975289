/*
 * Builds a name-to-graph table and a name-to-index table, first from preserved entries and then
 * from definitions. In each definition, every named reference is replaced by the resolved parent
 * of the graph it names. A later entry with the same name overwrites an earlier one. GetRoot looks
 * up one fixed name and throws InvalidOperationException if that name was never added.
 */
using System;
using System.Collections.Generic;

internal sealed class ReferenceResolver
{
	int entryCount;
	Dictionary<string, Graph> entries = new Dictionary<string, Graph>();
	Dictionary<string, int> indices = new Dictionary<string, int>();

	public ReferenceResolver(IList<INode2> originalClasses, Dictionary<string, int> preservedTable) {
		SetEntryCount(0);
		AddPreserved(preservedTable);
		AddClasses(originalClasses);
	}

	public Dictionary<string, Graph> GetEntries() {
		return this.entries;
	}
	public void SetEntries(Dictionary<string, Graph> value) {
		this.entries = value;
	}
	public Dictionary<string, int> GetIndices() {
		return this.indices;
	}
	public void SetIndices(Dictionary<string, int> value) {
		this.indices = value;
	}
	public int GetEntryCount() {
		return this.entryCount;
	}
	public void SetEntryCount(int value) {
		this.entryCount = value;
	}
	
	public Graph GetRoot() {
		Graph root;
		if (!GetEntries().TryGetValue(ResourceStrings.GetString(-1865160810), out root)) {
			throw new InvalidOperationException(ResourceStrings.GetString(-1865160805));
		}
		return root;
	}

	void AddPreserved(Dictionary<string, int> preservedTable)
	{
		foreach (string key in preservedTable.Keys) {
			int value = preservedTable[key];
			// Each preserved name becomes a ClusterNode holding its index, and the count rises
			// once per name.
			GetEntries()[key] = new ClusterNode(value);
			GetIndices()[key] = value;
			int seqNum = GetEntryCount();
			SetEntryCount(seqNum + 1);
		}
	}
	
	void AddClasses(IList<INode2> originalClasses) {
		foreach (INode2 arg in originalClasses) {
			var treeFunc = arg as NamedEntryNode;
			if (treeFunc != null) {
				// A definition can refer only to names already in the table. A reference to a name
				// added later makes the dictionary indexer in Resolve throw KeyNotFoundException.
				GetEntries()[treeFunc.bngt().GetName()] = (Graph)Resolve(treeFunc.bngu());
				ClusterNode eqConst = treeFunc.bngu() as ClusterNode;
				if (eqConst != null) {
					// Only definitions whose body is a ClusterNode get an index and raise the
					// count.
					GetIndices()[treeFunc.bngt().GetName()] = eqConst.auat();
					int seqNum = GetEntryCount();
					SetEntryCount(seqNum + 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Rewrites the children in place from the bottom up, then replaces a NamedNode with the
	/// resolved parent of the graph it names. That parent's own children are rewritten in place
	/// too.
	/// </summary>
	INode2 Resolve(INode2 func)
	{
		for (int i = 0; i < func.Count(); i++) {
			func[i] = Resolve(func[i]);
		}
		var varFunc = func as NamedNode;
		if (varFunc != null) {
			Graph graph = GetEntries()[varFunc.GetName()];
			func = Resolve(graph.GetParent());
		}
		return func;
	}
}
