internal interface Element2
{
    Size3 GetWriter();
    void Read(ref AffineTransform2 p0);
    void Write(ElementGroup p0, in AffineTransform2 p1);
}
