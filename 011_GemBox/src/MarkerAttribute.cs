internal sealed class MarkerAttribute : System.Attribute
{
    public MarkerAttribute() { }
}
