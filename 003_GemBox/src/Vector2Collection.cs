/*
 * A List of System.Numerics Vector2 points whose three constructors only forward to the matching
 * List constructors.
 */
using System.Collections.Generic;
using System.Numerics;

internal sealed class Vector2Collection : List<Vector2>
{
    public Vector2Collection()
    {
    }


    public Vector2Collection(IEnumerable<Vector2> collection)
        : base(collection)
    {
    }


    public Vector2Collection(int capacity)
        : base(capacity)
    {
    }
}
