/*
 * Holds the block collection being processed and stacks the previous one on each Enter, so each
 * Leave restores it; the first Enter saves the initial null, and Leave without a matching Enter
 * fails when it pops an empty stack.
 */
using GemBox.Document;
using System.Collections.Generic;

internal sealed class BlockCollectionStack {
    BlockCollection current;
    readonly Stack<BlockCollection> stack = new();
    public BlockCollectionStack() { }
    public BlockCollection GetCurrent() => current;
    public void Enter(BlockCollection a) { stack.Push(current); current = a; }
    public void Leave() => current = stack.Pop();
    public bool IsInSection() => current != null && current.GetParent().ElementType == ElementType.Section;
    public bool IsInNote() => current != null && current.GetParent().ElementType == ElementType.Note;
}
