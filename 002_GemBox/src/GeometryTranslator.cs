/*
 * Tracks a position through inherited accessors: SetOrigin sets it to the rectangle's left and its
 * top plus height; MoveUp and MoveDown subtract or add distance via xjr/xjs, MoveLeft and
 * MoveRight via xjp/xjq.
 */
#nullable disable

internal sealed class GeometryTranslator : GeometryVisitor
{
    public GeometryTranslator()
    {
    }

    public override void SetOrigin(RectangleView rectangle)
    {
        this.xjq(rectangle.Left());
        this.xjs(rectangle.Top() + rectangle.Height());
    }

    public override void MoveUp(double distance)
    {
        this.xjs(this.xjr() - distance);
    }

    public override void MoveRight(double distance)
    {
        this.xjq(this.xjp() + distance);
    }

    public override void MoveDown(double distance)
    {
        this.xjs(this.xjr() + distance);
    }

    public override void MoveLeft(double distance)
    {
        this.xjq(this.xjp() - distance);
    }
}
