/*
 * List of NodeValue whose ToString joins each item's text followed by a resource string, so the
 * separator also follows the last item. An empty list gives an empty string.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ExecutionContext : List<NodeValue>
{
    private ExecutionContext()
    {
    }

    public ExecutionContext(int capacity = 0) : base(capacity)
    {
    }

    public ExecutionContext(IEnumerable<NodeValue> collection) : base(collection)
    {
    }

    public override string ToString()
    {
        string output = string.Empty;
        foreach (var s in this)
            output += s + StringResources.GetString(1104334584);

        return output;
    }
}
