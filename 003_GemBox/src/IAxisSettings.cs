
internal interface IAxisSettings
{
    void SetGeometry(StrokeAlignment value);

    StrokeAlignment GetGeometry();

    void SetAnchor(ShapePoint value);

    ShapePoint GetAnchor();

    void SetStart(ShapePoint value);

    ShapePoint GetStart();

    double GetWidth();

    void SetWidth(double value);

    double GetHeight();

    void SetHeight(double value);

    void SetControl(ShapePoint value);

    ShapePoint GetControl();

    void SetEnd(ShapePoint value);

    ShapePoint GetEnd();

    void SetOpacity(double value);

    double GetOpacity();

    void SetRotation(double value);

    double GetRotation();
}
