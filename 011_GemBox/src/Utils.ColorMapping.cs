/*
 * Holds up to three nodes in named slots for a NodeOwner and exposes them through the
 * NodeCollection API. Each setter makes a non-null node's parent this collection. Counting,
 * lookup, copying and both enumerators skip empty slots and keep the order first, second, third.
 * The general add, remove and clear operations throw NotSupportedException, so slot contents are
 * changed through the setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class NodeSlots : NodeCollection<Node> {
    internal NodeSlots(NodeOwner a) {
        owner = a;
    }

    public NodeOwner GetOwner() {
        return owner;
    }

    /// <summary>
    /// Falls back to the third slot, not the second, when the first is empty. For example, with
    /// first empty, second A and third B, this returns B, while FirstNonNull returns A.
    /// </summary>
    public Node GetFirstItem() {
        return firstItem ?? thirdItem;
    }

    /// <summary>
    /// Passing null empties the slot and leaves every parent link as it is.
    /// </summary>
    public void SetFirstItem(Node item) {
        if (item != null) {
            item.SetParent(this);
        }
        firstItem = item;
    }

    public Node GetSecondItem() {
        // Also falls back to the third slot when the second is empty.
        return secondItem ?? thirdItem;
    }

    public void SetSecondItem(Node item) {
        if (item != null) {
            item.SetParent(this);
        }
        secondItem = item;
    }

    public Node GetThirdItem() {
        return thirdItem;
    }

    public void SetThirdItem(Node item) {
        if (item != null) {
            item.SetParent(this);
        }
        thirdItem = item;
    }

    private protected override NodeContainer AsOwner() {
        return GetOwner();
    }

    /// <summary>
    /// Counts only the filled slots. For example, first and third set gives 2.
    /// </summary>
    private protected override int CountItems() {
        var count = 0;
        if (firstItem != null) {
            count++;
        }
        if (secondItem != null) {
            count++;
        }
        if (thirdItem != null) {
            count++;
        }
        return count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected override Node FirstNonNull {
        // Scans the slots forward; LastNonNull below scans them in reverse.
        get { return firstItem ?? secondItem ?? thirdItem; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected override Node LastNonNull {
        get { return thirdItem ?? secondItem ?? firstItem; }
    }

    private protected override void Attach(Node item) {
        item.SetParent(this);
    }

    private protected override void Detach(Node item) {
        // The cast picks the SetParent overload that takes a NodeSlots.
        item.SetParent((NodeSlots) null);
    }

    private protected override void Add(Node item) {
        throw new NotSupportedException();
    }

    private protected override bool Remove(Node item) {
        throw new NotSupportedException();
    }

    private protected override void Clear() {
        throw new NotSupportedException();
    }

    private protected override bool Contains(Node item) {
        return ReferenceEquals(item, firstItem) || ReferenceEquals(item, secondItem) || ReferenceEquals(item, thirdItem);
    }

    /// <summary>
    /// Packs the filled slots contiguously from index, so the array needs room for CountItems
    /// entries. For example, first empty, second and third set, index 4 writes positions 4 and 5.
    /// </summary>
    private protected override void CopyTo(Node[] items, int index) {
        if (firstItem != null) {
            items[index++] = firstItem;
        }
        if (secondItem != null) {
            items[index++] = secondItem;
        }
        if (thirdItem != null) {
            items[index] = thirdItem;
        }
    }

    private protected override IEnumerator<Node> EnumerateItems() {
        if (firstItem != null) {
            yield return firstItem;
        }
        if (secondItem != null) {
            yield return secondItem;
        }
        if (thirdItem != null) {
            yield return thirdItem;
        }
    }

    private protected override void CopyToArray(Array array, int index) {
        if (firstItem != null) {
            array.SetValue(firstItem, index++);
        }
        if (secondItem != null) {
            array.SetValue(secondItem, index++);
        }
        if (thirdItem != null) {
            array.SetValue(thirdItem, index);
        }
    }

    /// <summary>
    /// Yields the same nodes in the same order as EnumerateItems, for non-generic callers.
    /// </summary>
    private protected override IEnumerator EnumerateObjects() {
        if (firstItem != null) {
            yield return firstItem;
        }
        if (secondItem != null) {
            yield return secondItem;
        }
        if (thirdItem != null) {
            yield return thirdItem;
        }
    }
}
