internal interface IBoundedShape
{
    Bounds3 GetStart();
    void SetStart(Bounds3 p0);
    Bounds3 GetEnd();
    void SetEnd(Bounds3 p0);
    double GetWidth();
    double GetHeight();
    bool Contains(Annotation4 p0);
    Bounds3 GetSegment(Annotation4 p0);
    IBoundedShape Clone();
}
