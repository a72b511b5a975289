internal interface Element8
{
    Bounds4 GetBounds();
    new string ToString();
}
