/// <summary>
/// Tracks a position held in two coordinates. A rectangle moves it to the rectangle's far corner,
/// left plus width and top plus height; for example, left 10 and width 5 give x 15. The increment
/// and decrement calls then shift x or y by the given amount.
/// </summary>
sealed class TextMoveTracker : GeometryVisitor
{
    public TextMoveTracker()
    {
    }

    public override void __ne36649affe085eadb1a23564(RectangleView a)
    {
        this.xjq(a.Left() + a.Width());
        this.xjs(a.Top() + a.Height());
    }

    public override void DecrementX(double a)
    {
        this.xjq(this.xjp() - a);
    }

    public override void DecrementY(double a)
    {
        this.xjs(this.xjr() - a);
    }

    public override void IncrementX(double a)
    {
        this.xjq(this.xjp() + a);
    }

    public override void IncrementY(double a)
    {
        this.xjs(this.xjr() + a);
    }
}
