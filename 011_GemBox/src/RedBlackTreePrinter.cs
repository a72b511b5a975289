/*
 * Writes a tree to Trace sideways by recursing into one child, printing the node, then recursing
 * into the other child. Each depth adds qkp indent strings. Defining TRACE makes the Trace calls
 * compile in this file.
 */
#define TRACE

internal sealed partial class RedBlackTreePrinter
{
    private static void PrintNode(TreeNode node, int indent)
    {
        // A null node prints a marker line, so empty subtrees stay visible.
        if (node == null)
        {
            System.Diagnostics.Trace.WriteLine(MessageStrings.aiqn(1542629127));
            return;
        }
        if (node.__n926c8f84b04705fb8e102aab() != null)
        {
            PrintNode(node.__n926c8f84b04705fb8e102aab(), indent + qkp);
        }
        for (int i = 0; i < indent; i++)
        {
            System.Diagnostics.Trace.Write(MessageStrings.aiqn(1542673229));
        }
        // Black nodes are wrapped in one repeated string, and other nodes in a pair of different
        // strings.
        if (node.__n4ff9f074d1fa40c0a0578dd7() == NodeColor.BLACK)
        {
            System.Diagnostics.Trace.WriteLine(MessageStrings.aiqn(1542673229) + node.ToString() + MessageStrings.aiqn(1542673229));
        }
        else
        {
            System.Diagnostics.Trace.WriteLine(MessageStrings.aiqn(1542629140) + node.ToString() + MessageStrings.aiqn(1542629148));
        }
        if (node.__nd2b0cd91eef0e16500686531() != null)
        {
            PrintNode(node.__nd2b0cd91eef0e16500686531(), indent + qkp);
        }
    }
}
