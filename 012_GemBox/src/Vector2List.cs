internal sealed class Vector2List : System.Collections.Generic.List<System.Numerics.Vector2>
{
    public Vector2List() : base()
    {
    }
    public Vector2List(System.Collections.Generic.IEnumerable<System.Numerics.Vector2> items) : base(items)
    {
    }
    public Vector2List(int capacity) : base(capacity)
    {
    }
}
