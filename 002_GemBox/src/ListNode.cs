/// <summary>
/// Doubly linked list node carrying a value and its owner; Previous starts null while Next is
/// given.
/// </summary>
internal sealed class ListNode {
    public readonly ItemValue Value;
    public ListNode Previous;
    public ListNode Next;
    public ItemOwner Owner;
    public ListNode(ItemValue value, ItemOwner owner, ListNode next) {
        Value = value;
        Owner = owner;
        Previous = null;
        Next = next;
    }
}
