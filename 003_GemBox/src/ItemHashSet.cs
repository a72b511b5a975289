/// <summary>
/// Set of nodes kept by reference identity in an open-addressed array, where null marks a free
/// slot. Add grows the table once it is two-thirds full, Remove shrinks it when it is under a third
/// full, and ToArray copies out the occupied slots.
/// </summary>
internal sealed class ItemHashSet {

    #region Constructors

    public ItemHashSet() {
        // Starts as the shared empty array, so the first Add always allocates a private table
        // before writing anything.
        nodes = ChildGroupNode.EmptyNodes;
    }

    #endregion


    #region Methods

    public ChildGroupNode[] ToArray() {
        int total = count;
        // An empty set returns the shared empty array rather than a new one.
        if (total < 1)
            return ChildGroupNode.EmptyNodes;

        // The result follows slot order, not insertion order; if the occupied slots do not match
        // count, this throws.
        var result = new ChildGroupNode[total];
        int i = 0;

        ChildGroupNode[] arr = nodes;
        for (int j = 0, len = arr.Length; j < len; j++) {
            ChildGroupNode node = arr[j];
            if (node != null) result[i++] = node;
        }

        if (i != total) throw new System.InvalidOperationException(StringTable.GetLabel(-535697378));
        return result;
    }

    public void Add(DependencyNode node) {
        // Example growth from empty: length 0 resizes to 4, and the fourth Add sees 3*3 >= 4*2 and
        // resizes to 4 + 6 = 10.
        if (count * 3 >= nodes.Length * 2) {
            ChildGroupNode[] old = nodes;
            var resized = new ChildGroupNode[4 + nodes.Length * 3 / 2];

            for (int i = 0; i < old.Length; i++) {
                ChildGroupNode existing = nodes[i];
                if (existing != null)
                    TryInsert(resized, existing);
            }
            nodes = resized;
        }

        {
            // The table is a ChildGroupNode array viewed as DependencyNode[], so node must be a
            // ChildGroupNode or the store throws ArrayTypeMismatchException.
            DependencyNode[] arr = nodes;
            if (TryInsert(arr, node)) count++;
        }
    }

    private static bool TryInsert(DependencyNode[] table, DependencyNode node) {
        int startIndex = node.GetHashCode() % table.Length;
        int freeIndex = -1;
        // The whole table is scanned instead of stopping at the first gap, because Remove leaves
        // gaps that can sit in front of an entry placed further along; the first free slot from
        // the hash position onward is kept for the insert.
        for (int i = startIndex; i < table.Length; i++) {
            DependencyNode current = table[i];
            if (System.Object.ReferenceEquals(current, node))
                return false;

            if (current == null && freeIndex < 0)
                freeIndex = i;
        }

        for (int j = 0; j < startIndex; j++) {
            DependencyNode current = table[j];
            if (System.Object.ReferenceEquals(current, node))
                return false;

            if (current == null && freeIndex < 0)
                freeIndex = j;
        }

        if (freeIndex >= 0) {
            table[freeIndex] = node;
            return true;
        }

        throw new System.InvalidOperationException(StringTable.GetLabel(-535697406));
    }

    public bool Remove(DependencyNode node) {
        ChildGroupNode[] table = nodes;

        // Example: 16 slots holding 5 nodes (15 < 16) are rebuilt into 8 slots, dropping node on
        // the way; tables of 8 or fewer slots never shrink.
        if (count * 3 < nodes.Length && nodes.Length > 8) {
            bool wasRemoved = false;
            ChildGroupNode[] resized;
            {
                ChildGroupNode[] arr = nodes;
                resized = new ChildGroupNode[nodes.Length / 2];
                for (int i = 0; i < arr.Length; i++) {
                    ChildGroupNode existing = arr[i];
                    if (existing != null) {
                        if (System.Object.ReferenceEquals(existing, node)) {
                            wasRemoved = true;
                            count--;
                        } else
                            TryInsert(resized, existing);
                    }
                }
            }
            nodes = resized;
            return wasRemoved;
        }

        // This check also keeps the modulo below from dividing by zero.
        if (table.Length == 0)
            return false;

        int startIndex = node.GetHashCode() % table.Length;
        for (int i = startIndex; i < table.Length; i++) {
            if (System.Object.ReferenceEquals(table[i], node)) {
                table[i] = null;
                count--;
                return true;
            }
        }

        for (int j = 0; j < startIndex; j++) {
            if (System.Object.ReferenceEquals(table[j], node)) {
                table[j] = null;
                count--;
                return true;
            }
        }

        return false;
    }

    #endregion


    #region Instance fields

    private int count;
    private ChildGroupNode[] nodes;
    #endregion
}
