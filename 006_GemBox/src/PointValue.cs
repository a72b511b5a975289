/// <summary>
/// A mutable 2D point of doubles plus a long tag. It can be copied, taken from a ContourPoint3,
/// scaled by a factor from either source, or built from integer or double coordinates. Equality
/// checks only x and y, testing each difference with NumberHelper.IsZero, so the tag never affects
/// equality, while the hash code combines the x and y hashes. Negate flips both coordinates in
/// place and leaves the tag alone. ToFormattedString inserts the given integer twice into a format
/// pattern and fills it with x, y and the tag.
/// </summary>
internal struct PointValue
{
    public double x;
    public double y;
    public long tag;

    public PointValue(PointValue a)
    {
        this.x = a.x;
        this.y = a.y;
        this.tag = a.tag;
    }

    public PointValue(ContourPoint3 a)
    {
        this.x = a.X;
        this.y = a.Y;
        this.tag = a.Tag;
    }

    public PointValue(ContourPoint3 a, double b)
    {
        this.x = a.X * b;
        this.y = a.Y * b;
        this.tag = a.Tag;
    }

    public PointValue(PointValue a, double b)
    {
        this.x = a.x * b;
        this.y = a.y * b;
        this.tag = a.tag;
    }

    public PointValue(long a, long b, long c = 0)
    {
        this.x = a;
        this.y = b;
        this.tag = c;
    }

    public PointValue(double a, double b, long c = 0)
    {
        this.x = a;
        this.y = b;
        this.tag = c;
    }

    public string ToFormattedString(int a)
    {
        return string.Format($"{ResourceStrings.GetString(-1865243786)}{a}{ResourceStrings.GetString(-1865243781)}{a}{ResourceStrings.GetString(-1865243794)}", this.x, this.y, this.tag);
    }

    public static bool operator ==(PointValue a, PointValue b)
    {
        return NumberHelper.IsZero(a.x - b.x) && NumberHelper.IsZero(a.y - b.y);
    }

    public static bool operator !=(PointValue a, PointValue b)
    {
        return !NumberHelper.IsZero(a.x - b.x) || !NumberHelper.IsZero(a.y - b.y);
    }

    public override readonly bool Equals(object a)
    {
        if (a != null && a is PointValue)
        {
            PointValue b = (PointValue) a;

            return this == b;

        }

        return false;
    }

    public void Negate()
    {
        this.x = -this.x;
        this.y = -this.y;
    }



    public override readonly int GetHashCode()
    {
        return HashCombiner.Combine(this.x.GetHashCode(), this.y.GetHashCode());
    }
}
